/*
 * Bundles one user's identity with that user's organizations and their statistics codes. The
 * constructor rejects null inputs, turns the user's string ids into Guids and stores both arrays
 * as given, so later changes to the caller's arrays show through.
 */
using System;
using KE.API.AbonentsService.Organizatons;
using KE.API.AbonentsService.OrganizationStatInfo;
using KE.API.AbonentsService.Users;

namespace KE.API.AbonentsService
{
    public class AccountInfo
    {
        public AccountInfo(UserInfo userInfo, OrganizationInfo[] organizationInformations, OrganizationStatInfo.OrganizationStatInfo[] organizationStatInformations)
        {
            if(userInfo == null)
                throw new ArgumentNullException(nameof(userInfo));

            if(organizationInformations == null)
                throw new ArgumentNullException(nameof(organizationInformations));

            if(organizationStatInformations == null)
                throw new ArgumentNullException(nameof(organizationStatInformations));

            // new Guid throws FormatException when an id is not a Guid string, and throws
            // NullReferenceException here if the abonent or main-organization reference is null.
            AbonentId = new Guid(userInfo.AbonentId.Id);
            UserId = new Guid(userInfo.Id);
            MainOrgId = new Guid(userInfo.MainOrganizationId.Id);
            OrganizationInformations = organizationInformations;
            OrganizationStatInformations = organizationStatInformations;
        }

        public Guid AbonentId { get; }
        public Guid UserId { get; }
        public Guid MainOrgId { get; }
        public OrganizationInfo[] OrganizationInformations { get;  }
        public OrganizationStatInfo.OrganizationStatInfo[] OrganizationStatInformations { get;  }
    }
}
