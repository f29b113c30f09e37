/*
 * Registers the FNS ION circulation type. It hands the base class a key, a display title,
 * DCType.FnsIon and two flags, together with the five presentations for the organization filter,
 * list, status filter, banner and document tree. GetFactory creates a new descriptor factory on
 * every call.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsIon;

namespace TelnoVik.LIT.ReportsSender.Presentation.IONReportDCPresentation
{
    public class FnsIonReportDCPresentation : DCPresentation
    {
        public FnsIonReportDCPresentation()
            : base(
                "FnsIon",
                "Запросы ИОН",
                DCType.FnsIon,
                true,
                true,
                new OrganizationFilterFnsIonDCPresentation(),
                new DCListFnsIonDCPresentation(),
                new StatusFilterViewFnsIonDCPresentation(),
                new BannerViewFnsIonDCPresentation(),
                new DCViewFnsIonDCPresentation())
        {
        }

        public override IDescriptorsFactory GetFactory()
        {
            return new FnsIonDescriptorsFactory();
        }
    }
}
