using System;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    /// <summary>
    /// Immutable view of an organization; CreateCopy returns a new instance with the given
    /// registration data instead of changing this one.
    /// </summary>
    public interface IOrganizationPresentation : KELite.Core.Data.IInnKppProvider, IComparable
    {
        /// <summary>
        /// Each argument replaces the matching value in the copy.
        /// </summary>
        IOrganizationPresentation CreateCopy(OrganizationPfrInfo pfrInfo, OrganizationFssInfo fssInfo, Cryptography.Certificate signCertificate, OrganizationSfrInfo sfrInfo);
        bool IsHead { get; }
        KELite.Core.Data.IAccount Account { get; }
        Guid OrgInternalId { get; }
        string Title { get; }
        Cryptography.Certificate SignCertificate { get; }
        /// <summary>Если организация не создана в ПФР, то возвращаем null</summary>
        [CanBeNull]
        OrganizationPfrInfo PfrInfo { get; }
        /// <summary>
        /// Display form of PfrInfo.
        /// </summary>
        OrganizationPfrInfoRepresentation PfrInfoRepresentation { get; }
        string PfrRegNumbers { get; }

        /// <summary>Если организация не создана в ФСС, то возвращаем null</summary>
        [CanBeNull]
        OrganizationFssInfo FssInfo { get; }
        string FssRegNumber { get; }
        string Okpo { get; }
        string StatInspection { get; }
        /// <summary>
        /// OrgId and OrgInternalId are two separate identifiers and are not interchangeable.
        /// </summary>
        Guid OrgId { get; }

        /// <summary>Если организация не создана в ФЗС(ПФР), то возвращаем null</summary>
        [CanBeNull]
        OrganizationSfrInfo SfrInfo { get; }
    }
}
