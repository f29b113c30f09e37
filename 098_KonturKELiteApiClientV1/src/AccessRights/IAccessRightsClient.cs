using System;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.V1.AccessRights.POCOs;

namespace Kontur.KELite.Api.Client.V1.AccessRights
{
    /// <summary>
    /// What AccessRightsClient does, as its callers use it.
    /// </summary>
    public interface IAccessRightsClient
    {
        AccessRightsDTO GetAccessRights(IAccountKey accountKey, Guid organizationId, string gfv);
    }
}
