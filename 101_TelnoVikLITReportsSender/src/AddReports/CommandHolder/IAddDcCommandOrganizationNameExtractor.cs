/*
 * Finds an organization name for the given InnKpp within an add command; the result may be null.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    public interface IAddDcCommandOrganizationNameExtractor
    {
        [CanBeNull]
        string Extract([NotNull] IAddDCCommand addDcCommand, [NotNull] InnKpp organizationInnKpp);
    }
}
