/*
 * Handles a missing-organization link. It receives the link data, the add command, every account
 * and an event id, all required except the Guid, and returns a bool.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataHandlers
{
    public interface IOrganizationMissingHandler
    {
        bool Handle([NotNull] CommandLinkData commandLinkData, [NotNull] IAddDCCommand addDcCommand, [NotNull] IAccount[] allAccounts, Guid eventId);
    }
}
