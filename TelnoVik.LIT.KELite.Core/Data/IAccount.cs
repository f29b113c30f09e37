using System;
using Kontur.KELite.Api.Client;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>
    /// A user of the reporting service: the server, certificate and MRI code it signs in with, and the organizations it
    /// reports for.
    /// </summary>
    public interface IAccount
    {
        Guid Id { get; }
        string Title { get; }
        string Login { get; }
        string ServerName { get; }
        Certificate Certificate { get; }
        string MriCode { get; }
        string GroupName { get; }
        bool Disabled { get; set; }
        IOrganizationsAccessor<Organization> FnsOrganizations { get; }
        IOrganizationsAccessor<PFROrganization> PfrOrganizations { get; }

        /// <summary>The key the reporting service knows the account by: its portal user, abonent and user.</summary>
        IAccountKey GetAccountKey();
        /// <summary>The head organization; throws when the account has none.</summary>
        IOrganization GetHeadOrganization();
        /// <summary>The head organization; null when the account has none.</summary>
        IOrganization FindHeadOrganization();
        /// <summary>The organization with the INN and KPP; null when the account has none.</summary>
        IOrganization FindOrganization(InnKpp innKpp);
    }

    /// <summary>An account as the server knows it: its ids there.</summary>
    public interface IServerAccount : IAccount
    {
        Guid AbonentId { get; }
        Guid UserId { get; }
        Guid PortalUserId { get; }
    }
}
