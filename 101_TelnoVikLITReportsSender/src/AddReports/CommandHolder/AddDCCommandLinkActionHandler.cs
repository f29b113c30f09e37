/*
 * Routes a clicked command link to the action handler for the given add command. It checks its
 * inputs, asks the injected selector which handler fits the command, and returns that handler's
 * result unchanged.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    using System;
    using ReportsSender.Gui.CommandListBox;

    public class AddDСCommandLinkActionHandler : IAddDCCommandLinkActionHandler
    {
        private readonly ICommandLinkActionHandlerSelector commandLinkActionHandlerSelector;

        public AddDСCommandLinkActionHandler([NotNull] ICommandLinkActionHandlerSelector commandLinkActionHandlerSelector)
        {
            this.commandLinkActionHandlerSelector = commandLinkActionHandlerSelector ?? throw new ArgumentNullException(nameof(commandLinkActionHandlerSelector));
        }

        public bool Handle(CommandLinkData commandLinkData, IAddDCCommand addDcCommand, KELite.Core.Data.IAccount[] allAccounts, Guid eventId)
        {
            if (commandLinkData == null)
            {
                throw new ArgumentNullException(nameof(commandLinkData));
            }

            if (addDcCommand == null)
            {
                throw new ArgumentNullException(nameof(addDcCommand));
            }

            if (allAccounts == null)
            {
                throw new ArgumentNullException(nameof(allAccounts));
            }

            // The selector chooses only by the runtime type of the command, so the link data plays
            // no part in the choice. Whatever the chosen handler returns is passed straight back,
            // including false when it ignores the link.
            var handler = commandLinkActionHandlerSelector.SelectFor(addDcCommand);
            return handler.Handle(commandLinkData, addDcCommand, allAccounts, eventId);
        }
    }
}
