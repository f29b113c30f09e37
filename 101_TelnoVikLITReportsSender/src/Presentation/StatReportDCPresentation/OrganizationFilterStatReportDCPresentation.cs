/*
 * Groups statistical reports by organization in the filter: the key is the Okpo value, and the
 * title is the Okpo plus the organization name.
 */
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Stat;

namespace TelnoVik.LIT.ReportsSender.Presentation.StatReportDCPresentation
{
    public class OrganizationFilterStatReportDCPresentation : OrganizationFilterDCPresentation
    {
        public override string GetOrganizationKey(IDCViewDescriptor dc)
        {
            // A null Okpo becomes an empty key, so all such reports fall into one group.
            return ((IStatReportDCViewDescriptor)dc).Okpo ?? "";
        }

        public override string GetOrganizationTitle(IDCViewDescriptor dc)
        {
            var statDC = (IStatReportDCViewDescriptor)dc;
            // An empty OrganizationTitle gives an empty title even when Okpo is set. Okpo "123"
            // with title "X" gives "123 (X)".
            return string.IsNullOrEmpty(statDC.OrganizationTitle) ? string.Empty : statDC.Okpo + " (" + statDC.OrganizationTitle + ")";
        }

        public override bool HolderTitleCanbeUpdated(IDCViewDescriptor dc)
        {
            return !string.IsNullOrEmpty(dc.OrganizationId);
        }
    }
}
