/*
 * Builds an IOrganizationPresentation from an IOrganization, optionally with a PFR organization or
 * a registration number.
 */
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    public interface IOrganizationPresentationFactory
    {
        IOrganizationPresentation Create(IOrganization organization);
        IOrganizationPresentation Create(IOrganization org, [CanBeNull] IPFROrganization pfrOrgSuitable);
        /// <summary>
        /// Only this overload is marked never null; the other two declare no nullability for their
        /// result.
        /// </summary>
        [NotNull]
        IOrganizationPresentation Create([NotNull] IOrganization org, [CanBeNull] string regNumber);
    }
}
