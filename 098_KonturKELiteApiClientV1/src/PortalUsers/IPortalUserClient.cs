using System;
using Kontur.KELite.Api.Client.V1.PortalUsers.POCOs;

namespace Kontur.KELite.Api.Client.V1.PortalUsers
{
    /// <summary>
    /// What PortalUserClient does, as its callers use it.
    /// </summary>
    public interface IPortalUserClient
    {
        PortalUserDTO Get();
    }
}
