/*
 * Resolves the organization a command link refers to, given all accounts; the result is declared
 * non-null.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    public interface ICommandLinkOrganizationExtractor
    {
        [NotNull]
        IOrganization GetOrganization([NotNull] CommandLinkData commandLinkData, [NotNull] IAccount[] allAccounts);
    }
}
