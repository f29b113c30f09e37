/*
 * Creates link data for two problems: a missing organization, described by optional InnKpp and
 * registration number strings, and a wrong registration number, described by an organization id.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    public interface ICommandLinkDataFactory
    {
        [NotNull]
        CommandLinkData CreateOrganizationMissingLinkData([CanBeNull] string innKpp, [CanBeNull] string regNumber);
        [NotNull]
        CommandLinkData CreateWrongRegNumberLinkData(Guid organizationId);
    }
}
