using System;
using Resta.UriTemplates;
using JetBrains.Annotations;
using Kontur.Api;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.AccessRights.POCOs;
using KELite.Common.Tools.Extensions;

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
