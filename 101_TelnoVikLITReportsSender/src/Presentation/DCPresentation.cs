/*
 * Bundles what the UI needs to show one kind of document circulation: its name, title and DCType,
 * two feature switches, and five sub-presentations for the organization filter, list, status
 * filter, banner and document tree. All values are set once in the constructor and exposed
 * read-only through private setters. Only the descriptors factory is left to subclasses.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public abstract class DCPresentation : IDCPresentation
    {
        protected DCPresentation(
            [NotNull] string name,
            [NotNull] string title,
            DCType dcType,
            bool searchEnabled,
            bool archivationEnabled,
            [NotNull] OrganizationFilterDCPresentation organizationFilterDataProviderDCPresentation,
            [NotNull] IDCListDCPresentation dcListDCPresentation,
            [NotNull] StatusFilterViewDCPresentation statusFilterViewDCPresentation,
            [NotNull] BannerViewPresentation bannerViewPresentation,
            [NotNull] DCViewPresentation dcViewPresentation
            )
        {
            Name = name;
            Title = title;
            DCType = dcType;
            SearchEnabled = searchEnabled;
            ArchivationEnabled = archivationEnabled;
            OrganizationFilterDataProviderPresentation = organizationFilterDataProviderDCPresentation;
            DCListPresentation = dcListDCPresentation;
            StatusFilterViewPresentation = statusFilterViewDCPresentation;
            BannerViewPresentation = bannerViewPresentation;
            DcViewPresentation = dcViewPresentation;
        }

        public abstract IDescriptorsFactory GetFactory();

        [NotNull]
        public string Name { get; private set; }
        
        [NotNull]
        public string Title { get; private set; }

        /// <summary>
        /// DCType is the key DCPresentationFactory matches on when it picks a presentation.
        /// </summary>
        [NotNull]
        public DCType DCType { get; private set; }

        [NotNull]
        public bool SearchEnabled { get; private set; }

        [NotNull]
        public bool ArchivationEnabled { get; private set; }
        
        /// <summary>
        /// Typed as the interface, so a DCListDCPresentation of any descriptor type can be
        /// supplied.
        /// </summary>
        [NotNull]
        public IDCListDCPresentation DCListPresentation { get; private set; }

        [NotNull]
        public OrganizationFilterDCPresentation OrganizationFilterDataProviderPresentation { get; private set; }
        
        [NotNull]
        public StatusFilterViewDCPresentation StatusFilterViewPresentation { get; private set; }

        [NotNull]
        public BannerViewPresentation BannerViewPresentation { get; private set; }

        [NotNull]
        public DCViewPresentation DcViewPresentation { get; private set; }
    }
}
