/*
 * Gives the organization filter a key and a label for each FNS ION circulation, both built from
 * the request's INN and KPP.
 */
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsIon;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Presentation.IONReportDCPresentation
{
    internal class OrganizationFilterFnsIonDCPresentation : OrganizationFilterDCPresentation
    {
        public override string GetOrganizationKey(IDCViewDescriptor dc)
        {
            // The cast throws InvalidCastException for any descriptor that is not an FNS ION one.
            var ionDC = (IFnsIonDCViewDescriptor)dc;
            return TextHelper.Join("-", ionDC.RequestInn, ionDC.RequestKpp);
        }

        public override string GetOrganizationTitle(IDCViewDescriptor dc)
        {
            var ionDC = (IFnsIonDCViewDescriptor)dc;
            // Without an organization title the label is empty rather than a bare INN-KPP. With a
            // title it reads "INN-KPP (title)".
            if (!string.IsNullOrEmpty(ionDC.OrganizationTitle))
                return TextHelper.Join("-", ionDC.RequestInn, ionDC.RequestKpp) + " (" + ionDC.OrganizationTitle + ")";
            return string.Empty;
        }

        public override bool HolderTitleCanbeUpdated(IDCViewDescriptor dc)
        {
            return !string.IsNullOrEmpty(dc.OrganizationTitle);
        }
    }
}
