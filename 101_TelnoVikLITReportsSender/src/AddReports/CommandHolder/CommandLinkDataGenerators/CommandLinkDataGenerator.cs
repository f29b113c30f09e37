/*
 * Turns the exception recorded for a finished add command into an optional action link. Only
 * warning exceptions qualify, and the warning's DCType then decides which of the two injected
 * report-specific generators builds the link.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataGenerators
{
    using System;
    using KELite.Core.Data.DocumentCirculations;
    using KELite.Core.Tool.AddDocumentWrapping;
    using ReportsSender.Gui.CommandListBox;

    public class CommandLinkDataGenerator : ICommandLinkDataGenerator
    {
        private readonly IFnsCommandLinkDataGenerator fnsCommandLinkDataGenerator;
        private readonly IPfrCommandLinkDataGenerator pfrCommandLinkDataGenerator;

        public CommandLinkDataGenerator([NotNull] IFnsCommandLinkDataGenerator fnsCommandLinkDataGenerator, [NotNull] IPfrCommandLinkDataGenerator pfrCommandLinkDataGenerator)
        {
            this.fnsCommandLinkDataGenerator = fnsCommandLinkDataGenerator ?? throw new ArgumentNullException(nameof(fnsCommandLinkDataGenerator));
            this.pfrCommandLinkDataGenerator = pfrCommandLinkDataGenerator ?? throw new ArgumentNullException(nameof(pfrCommandLinkDataGenerator));
        }

        public CommandLinkData CreateExceptionLinkData(Exception exception)
        {
            // A null exception or any other exception type gives null, so successful commands and
            // errors never get an action link.
            var warningException = exception as AddDocumentWarningException;
            return warningException == null ? null : CreateWarningExceptionLinkData(warningException);
        }

        private CommandLinkData CreateWarningExceptionLinkData(AddDocumentWarningException warningException)
        {
            // A DCType other than the two handled values gives no link. A generator may also
            // return null when it does not handle the warning type.
            switch (warningException.DCType)
            {
                case DCType.FNS:
                    return fnsCommandLinkDataGenerator.GenerateFor(warningException);
                case DCType.Pfr:
                    return pfrCommandLinkDataGenerator.GenerateFor(warningException);
                default:
                    return null;
            }
        }
    }
}
