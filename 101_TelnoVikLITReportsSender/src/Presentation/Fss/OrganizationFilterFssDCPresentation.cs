/*
 * Groups FSS circulations by organization, keyed by the actual FSS registration number.
 */
#region

using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Fss;

#endregion

namespace TelnoVik.LIT.ReportsSender.Presentation.Fss
{
    internal class OrganizationFilterFssDCPresentation : OrganizationFilterDCPresentation
    {
        [NotNull]
        public override string GetOrganizationKey([NotNull] IDCViewDescriptor dc)
        {
            // Descriptors that are not IFssDCViewDescriptor throw InvalidCastException.
            return ((IFssDCViewDescriptor)dc).ActualRegistrationNumber;
        }

        /// <summary>
        /// For registration number "123" and title "X" the result is "123 (X)". An empty title
        /// yields an empty string even when the number is known.
        /// </summary>
        public override string GetOrganizationTitle(IDCViewDescriptor dc)
        {
            var iDC = (IFssDCViewDescriptor)dc;
            if(!string.IsNullOrEmpty(iDC.OrganizationTitle))
                return iDC.ActualRegistrationNumber + " (" + iDC.OrganizationTitle + ")";
            return string.Empty;
        }

        /// <summary>
        /// Reads only OrganizationId from the base descriptor, so no cast is needed.
        /// </summary>
        public override bool HolderTitleCanbeUpdated(IDCViewDescriptor dc)
        {
            return !string.IsNullOrEmpty(dc.OrganizationId);
        }
    }
}
