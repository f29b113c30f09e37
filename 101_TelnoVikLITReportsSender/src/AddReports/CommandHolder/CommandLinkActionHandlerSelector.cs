/*
 * Chooses which report-specific link action handler serves an add command, by matching the
 * command's runtime type against the two report command classes. Both handlers are injected and
 * required. The selector only returns one of them and never builds handlers itself.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    using System;
    using TelnoVik.LIT.ReportsSender.AddReports.Commands;

    public class CommandLinkActionHandlerSelector : ICommandLinkActionHandlerSelector
    {
        private readonly IAddFnsReportCommandLinkActionHandler addFnsReportCommandLinkActionHandler;
        private readonly IAddPfrReportCommandLinkActionHandler addPfrReportCommandLinkActionHandler;

        public CommandLinkActionHandlerSelector([NotNull] IAddFnsReportCommandLinkActionHandler addFnsReportCommandLinkActionHandler, [NotNull] IAddPfrReportCommandLinkActionHandler addPfrReportCommandLinkActionHandler)
        {
            this.addFnsReportCommandLinkActionHandler = addFnsReportCommandLinkActionHandler ?? throw new ArgumentNullException(nameof(addFnsReportCommandLinkActionHandler));
            this.addPfrReportCommandLinkActionHandler = addPfrReportCommandLinkActionHandler ?? throw new ArgumentNullException(nameof(addPfrReportCommandLinkActionHandler));
        }

        public IAddReportCommandLinkActionHandler SelectFor(IAddDCCommand addDcCommand)
        {
            if (addDcCommand == null)
            {
                throw new ArgumentNullException(nameof(addDcCommand));
            }

            // The type patterns are tried in order. A command of any other type falls through to
            // the default.
            switch (addDcCommand)
            {
                case AddFnsReportDCCommand _:
                    return addFnsReportCommandLinkActionHandler;
                case AddPfrReportDCCommand _:
                    return addPfrReportCommandLinkActionHandler;
            }

            return GetDefault();
        }

        /// <summary>
        /// The default is the same handler used for AddFnsReportDCCommand, so unknown command types
        /// are served as if they were of that kind.
        /// </summary>
        private IAddReportCommandLinkActionHandler GetDefault()
        {
            return addFnsReportCommandLinkActionHandler;
        }
    }
}
