/*
 * Declares organization calls for an account: fetch one by id, list them optionally filtered by
 * inn and kpp (both null by default), create a sub-organization, and change an existing one by id.
 */
using System;
using System.Collections.Generic;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.V1.Organizations.POCOs;

namespace Kontur.KELite.Api.Client.V1.Organizations
{
    /// <summary>
    /// What OrganizationsClient does, as its callers use it.
    /// </summary>
    public interface IOrganizationsClient
    {
        OrganizationDto GetOrganization(IAccountKey accountKey, Guid organizationId);
        IEnumerable<OrganizationDto> GetOrganizations(IAccountKey accountKey, string inn = null, string kpp = null);
        OrganizationDto CreateSubOrganization(IAccountKey accountKey, OrganizationDto organization);
        void ChangeOrganization(IAccountKey accountKey, Guid organizationId, OrganizationDto organization);
    }
}
