/*
 * Handles a command link action for an Fns add command. After the argument checks it passes the
 * call to the organization-missing handler alone and returns that handler's boolean result
 * unchanged. It holds no state beyond that handler.
 */
using System;

using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataHandlers;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.Core;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    public class AddFnsReportCommandLinkActionHandler : IAddFnsReportCommandLinkActionHandler
    {
        public AddFnsReportCommandLinkActionHandler([NotNull] IOrganizationMissingHandler organizationMissingHandler)
        {

            this.organizationMissingHandler = organizationMissingHandler ?? throw new ArgumentNullException(nameof(organizationMissingHandler));
        }

        /// <summary>
        /// eventId is a Guid value and cannot be null, so only the three reference arguments are
        /// checked before the call is passed on.
        /// </summary>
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

            return organizationMissingHandler.Handle(commandLinkData, addDcCommand, allAccounts, eventId);
        }

        private readonly IOrganizationMissingHandler organizationMissingHandler;
    }
}
