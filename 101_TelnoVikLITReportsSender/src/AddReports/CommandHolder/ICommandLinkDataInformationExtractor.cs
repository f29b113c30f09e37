/*
 * Reads values out of link data: an InnKpp and a registration number, either of which may be
 * absent, and an organization id returned as a plain, non-nullable Guid.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    public interface ICommandLinkDataInformationExtractor
    {
        [CanBeNull]
        InnKpp FindInnKppIn([NotNull] CommandLinkData commandLinkData);
        Guid GetOrganizationIdFrom([NotNull] CommandLinkData commandLinkData);
        [CanBeNull]
        string FindRegNumberIn([NotNull] CommandLinkData commandLinkData);
    }
}
