/*
 * Supplies the key and display title that group letters by organisation in the organisation
 * filter. PFR letters are identified by their registration number. Other letter descriptors use
 * INN and KPP joined with "-", and any other descriptor gets an empty key. The title is empty
 * without an OrganizationId, and it is "key (title)" when a key exists.
 */
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Letter;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.LetterDCPresentation
{
    internal class OrganizationFilterLetterDCPresentation : OrganizationFilterDCPresentation
    {
        public override string GetOrganizationKey(IDCViewDescriptor dc)
        {
            return GetInnKpp(dc) ?? string.Empty;
        }

        public override string GetOrganizationTitle(IDCViewDescriptor dc)
        {
            if(string.IsNullOrEmpty(dc.OrganizationId))
                return string.Empty;
            var innKpp = GetInnKpp(dc);

            if(string.IsNullOrEmpty(innKpp))
                return dc.OrganizationTitle;

            // Example: key "K" and organisation title "T" give "K (T)". An empty key gives just
            // the title.
            return innKpp + " (" + dc.OrganizationTitle + ")";
        }

        private static string GetInnKpp(IDCViewDescriptor dc)
        {
            // The PFR check must come first, so PFR letters use PfrOrgRegNum and not the INN/KPP
            // pair of the general letter descriptor.
            if(dc is IPfrLetterDCViewDescriptor)
                return ((IPfrLetterDCViewDescriptor)dc).PfrOrgRegNum;
            if(dc is ILetterDCViewDescriptor)
            {
                var letter = (ILetterDCViewDescriptor)dc;
                return TextHelper.Join("-", letter.OrganizationInn, letter.OrganizationKpp);
            }
            return string.Empty;
        }

        /// <summary>
        /// The holder title can be updated exactly when GetOrganizationTitle would not return early
        /// for a missing OrganizationId.
        /// </summary>
        public override bool HolderTitleCanbeUpdated(IDCViewDescriptor dc)
        {
            return !string.IsNullOrEmpty(dc.OrganizationId);
        }
    }
}
