/*
 * Subclass contract for grouping circulations by organization in the filter. It gives a key to
 * group by, a title to display, and whether the holder title may be updated.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public abstract class OrganizationFilterDCPresentation
    {
        [NotNull]
        public abstract string GetOrganizationKey([NotNull] IDCViewDescriptor dc);

        [NotNull]
        public abstract string GetOrganizationTitle([NotNull] IDCViewDescriptor dc);

        [NotNull]
        public abstract bool HolderTitleCanbeUpdated([NotNull] IDCViewDescriptor dc);
    }
}
