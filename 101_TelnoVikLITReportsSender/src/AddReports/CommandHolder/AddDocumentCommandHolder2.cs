/*
 * Supplies the display texts for one add-document command in the command list: a title from the
 * form names, a multi-line tooltip, a one-line status and an action link. Both the tooltip and the
 * status start from GetStateMessage, which maps the state computed by the base class to a message.
 * The action link is delegated to the injected generator, which receives the exception recorded by
 * the base class.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    using System.Text;
    using ReportsSender.AddReports.CommandHolder.CommandLinkDataGenerators;
    using ReportsSender.Gui.CommandListBox;
    using ReportsSender.Images.tasks;

    public class AddDocumentCommandHolder2 : AddDocumentCommandHolderBase, ICommandHolderWithAction
    {
        private readonly ICommandLinkDataGenerator linkDataGenerator;
        private const string TooltipShowDetails = "Щелкните дважды по документу, чтобы посмотреть подробную информацию.";

        public AddDocumentCommandHolder2(IAddDCCommand command, ICommandLinkDataGenerator linkDataGenerator)
            : base(command)
        {
            this.linkDataGenerator = linkDataGenerator;
        }

        /// <summary>
        /// With no form names the title falls back to a fixed label. Otherwise the names are
        /// joined, so {"A","B"} gives "A; B".
        /// </summary>
        public override string Title => Command.FormNames.Length == 0 ? "Файл" : string.Join("; ", Command.FormNames);

        public override string GetToolTipText()
        {
            var stateMessage = GetStateMessage();
            // A state outside the known values has no message, and then there is no tooltip at
            // all.
            if (stateMessage == null)
            {
                return null;
            }

            var result = new StringBuilder();
            foreach (var filename in Command.FormNames)
            {
                result.AppendLine(filename);
            }

            // The first file name follows the label on the same line, and each later file name
            // gets its own line.
            result.Append("Файл: ");
            foreach (var filename in Command.FileNames)
            {
                result.AppendLine(filename);
            }

            result.AppendLine(stateMessage);
            // The exception message and the double-click hint are added only when execution
            // finished with an exception, which means the warning or error state.
            if (Exception != null)
            {
                result.AppendLine(Exception.Message);
                result.AppendLine();
                result.Append(TooltipShowDetails);
            }

            return result.ToString();
        }

        public override string StatusText
        {
            get
            {
                var stateMessage = GetStateMessage();
                if (stateMessage == null)
                {
                    return null;
                }

                // With an exception recorded, state message M and exception text E give the status
                // "M E". Otherwise the status is just the state message.
                return Exception != null ? stateMessage + " " + Exception.Message : stateMessage ?? "";
            }
        }

        public CommandLinkData ActionLink
        {
            get
            {
                // The result is null unless the recorded exception is a warning exception the
                // generator can map. Before the command finishes, the generator receives null.
                return linkDataGenerator.CreateExceptionLinkData(Exception);
            }
        }

        /// <summary>
        /// For the OK and error states, a message supplied by the command takes priority over the
        /// fixed text.
        /// </summary>
        private string GetStateMessage()
        {
            switch (CommandState)
            {
                case AddDocumentCommandState.Unprocessed:
                    return "В ожидании";
                case AddDocumentCommandState.Processing:
                    return "Добавляется";
                case AddDocumentCommandState.ProcessedOK:
                    return Command.SuccessResultMessage ?? "Отчет успешно добавлен";
                case AddDocumentCommandState.ProcessedWarning:
                    return "Отчет добавлен.";
                case AddDocumentCommandState.ProcessedError:
                    return Command.ErrorResultMessage ?? "Документ не добавлен.";
                default:
                    return null;
            }
        }
    }
}
