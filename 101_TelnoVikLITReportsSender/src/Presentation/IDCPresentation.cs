/*
 * Groups, for one DC type, its name, title and DCType, switches for search and archiving, a
 * descriptors factory, and the presentation objects for the list, organization filter, status
 * filter, banner and DC view. Every property except the factory getter is annotated NotNull.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public interface IDCPresentation
    {
        IDescriptorsFactory GetFactory();

        [NotNull]
        string Name { get; }

        [NotNull]
        string Title { get; }

        [NotNull]
        DCType DCType { get; }

        [NotNull]
        bool SearchEnabled { get; }

        [NotNull]
        bool ArchivationEnabled { get; }

        [NotNull]
        IDCListDCPresentation DCListPresentation { get; }

        [NotNull]
        OrganizationFilterDCPresentation OrganizationFilterDataProviderPresentation { get; }

        [NotNull]
        StatusFilterViewDCPresentation StatusFilterViewPresentation { get; }

        [NotNull]
        BannerViewPresentation BannerViewPresentation { get; }

        [NotNull]
        DCViewPresentation DcViewPresentation { get; }
    }
}
