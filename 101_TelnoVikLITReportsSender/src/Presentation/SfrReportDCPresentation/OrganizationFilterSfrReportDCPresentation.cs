/*
 * Groups SFR reports by organization. The group key is the SFR registration number, with null
 * turned into an empty string. The title is "number (organization title)", or empty when the
 * report has no OrganizationId. A holder title may be updated only when an OrganizationId is
 * present.
 */
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Sfr;

namespace TelnoVik.LIT.ReportsSender.Presentation.SfrReportDCPresentation
{
    internal class OrganizationFilterSfrReportDCPresentation : OrganizationFilterDCPresentation
    {
        #region Overriden members

        public override string GetOrganizationKey(IDCViewDescriptor dc)
        {
            // All reports with no registration number share the empty key and fall into one group.
            return ((ISfrReportDCViewDescriptor)dc).SfrRegistrationNumber ?? string.Empty;
        }

        public override string GetOrganizationTitle(IDCViewDescriptor dc)
        {
            if(string.IsNullOrEmpty(dc.OrganizationId))
                return string.Empty;
            var sfrDC = (ISfrReportDCViewDescriptor)dc;
            // OrganizationId is checked above, but the registration number may still be null. For
            // example, a null number with title T yields " (T)".
            return (sfrDC.SfrRegistrationNumber ?? string.Empty) + " (" + sfrDC.OrganizationTitle + ")";
        }

        public override bool HolderTitleCanbeUpdated(IDCViewDescriptor dc)
        {
            return !string.IsNullOrEmpty(dc.OrganizationId);
        }

        #endregion
    }
}
