/*
 * Handles a command link action for a Pfr add command by trying two handlers in a fixed order. It
 * returns true as soon as one of them reports that it handled the link. Both handlers receive the
 * same four arguments, and the class holds only those two handler references.
 */
using System;

using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataHandlers;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.Core;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    public class AddPfrReportCommandLinkActionHandler : IAddPfrReportCommandLinkActionHandler
    {
        public AddPfrReportCommandLinkActionHandler([NotNull] IOrganizationMissingHandler organizationMissingHandler, [NotNull] IWrongRegNumberHandler wrongRegNumberHandler)
        {
            this.organizationMissingHandler = organizationMissingHandler ?? throw new ArgumentNullException(nameof(organizationMissingHandler));
            this.wrongRegNumberHandler = wrongRegNumberHandler ?? throw new ArgumentNullException(nameof(wrongRegNumberHandler));
        }

        public bool Handle(CommandLinkData commandLinkData, IAddDCCommand addDcCommand, IAccount[] allAccounts, Guid eventId)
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

            // The || short-circuits: when the organization-missing handler returns true, the wrong
            // reg number handler is never called. Swapping the operands therefore changes which
            // check wins when both apply. The result is false only if both handlers return false.
            return organizationMissingHandler.Handle(commandLinkData, addDcCommand, allAccounts, eventId)
                || wrongRegNumberHandler.Handle(commandLinkData, addDcCommand, allAccounts, eventId);
        }

        private readonly IOrganizationMissingHandler organizationMissingHandler;
        private readonly IWrongRegNumberHandler wrongRegNumberHandler;
    }
}
