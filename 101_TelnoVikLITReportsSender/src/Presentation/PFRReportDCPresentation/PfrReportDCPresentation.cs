/*
 * Registers PFR reports under the key "PfrReports" with the caption "Сведения ПФР" and
 * DCType.FormPfr. It wires the PFR-specific presenters for the organization filter, list, status
 * filter, banner and document tree into the base DCPresentation. Descriptors come from a
 * PfrDescriptorsFactory.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Pfr;

namespace TelnoVik.LIT.ReportsSender.Presentation.PFRReportDCPresentation
{
    public class PfrReportDCPresentation : DCPresentation
    {
        public PfrReportDCPresentation()
            : base("PfrReports", "Сведения ПФР", DCType.FormPfr, true, true,
                   new OrganizationFilterPfrReportDCPresentation(),
                   new DCListPfrReportDCPresentation(),
                   new StatusFilterViewPfrReportDCPresentation(),
                   new BannerViewPFRReportDCPresentation(),
                   new DCViewPFRReportDCPresentation())
        {
        }

        public override IDescriptorsFactory GetFactory()
        {
            // Each call returns a new factory instance.
            return new PfrDescriptorsFactory();
        }
    }
}
