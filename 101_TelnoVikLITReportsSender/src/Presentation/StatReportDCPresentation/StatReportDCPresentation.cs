/*
 * Puts together the statistical-report presentation under the key "StatReports" with DCType.Stat.
 * One instance is built of each part: organization filter, list, status filter, banner and
 * document tree. GetFactory returns a new StatReportDescriptorsFactory on every call, so callers
 * don't share a factory instance.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Stat;

namespace TelnoVik.LIT.ReportsSender.Presentation.StatReportDCPresentation
{
    public class StatReportDCPresentation : DCPresentation
    {
        public StatReportDCPresentation()
            : base(
                "StatReports", 
                "Отчеты Росстат", 
                DCType.Stat, 
                true, 
                true, 
                new OrganizationFilterStatReportDCPresentation(),
                new DCListStatReportDCPresentation(), 
                new StatusFilterViewStatReportDCPresentation(),
                new BannerViewStatReportDCPresentation(), 
                new DCViewStatReportDCPresentation())
        {
        }

        public override IDescriptorsFactory GetFactory()
        {
            return new StatReportDescriptorsFactory();
        }
    }
}
