/*
 * Registers SFR reports under the key "SfrReports" with the caption "Отчеты СФР" and
 * DCType.SfrReport. It wires the five SFR presenters (organization filter, list, status filter,
 * banner and document tree) into the base class. Descriptors come from an
 * SfrReportDescriptorsFactory.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Sfr;

namespace TelnoVik.LIT.ReportsSender.Presentation.SfrReportDCPresentation
{
    public class SfrReportDCPresentation : DCPresentation
    {
        public SfrReportDCPresentation()
            : base("SfrReports", "Отчеты СФР", DCType.SfrReport, true, true,
                   new OrganizationFilterSfrReportDCPresentation(), new DCListSfrReportDCPresentation(),
                   new StatusFilterViewfSfrReportDCPresentation(), new BannerViewSfrReportDCPresentation(), new DCViewSfrReportDCPresentation())
        {
        }

        public override IDescriptorsFactory GetFactory()
        {
            return new SfrReportDescriptorsFactory();
        }
    }
}
