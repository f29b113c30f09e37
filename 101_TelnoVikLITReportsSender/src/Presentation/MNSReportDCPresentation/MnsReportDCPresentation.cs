/*
 * Sets up the outgoing FNS reports section. The base constructor gets the key "MnsReports", a
 * display title, the outgoing circulation type, two flags and the five presentation parts in a
 * fixed order. GetFactory supplies FnsReportDescriptorsFactory for building view descriptors.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsReport;

namespace TelnoVik.LIT.ReportsSender.Presentation.MNSReportDCPresentation
{
    public class MnsReportDCPresentation : DCPresentation
    {
        public MnsReportDCPresentation()
            : base("MnsReports", "Отчеты ФНС", DCType.Outgoing, true, true,
                   new OrganizationFilterMnsReportDCPresentation(),
                   new DCListMnsReportDCPresentation(),
                   new StatusFilterViewMnsReportDCPresentation(),
                   new BannerViewMNSReportDCPresentation(),
                   new DCViewMNSReportDCPresentation())
        {
        }

        /// <summary>
        /// Each call returns a new factory instance.
        /// </summary>
        public override IDescriptorsFactory GetFactory()
        {
            return new FnsReportDescriptorsFactory();
        }
    }
}
