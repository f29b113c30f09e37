/*
 * Portal user returned by PortalUserClient, identified only by Guid.
 */
using System;

namespace Kontur.KELite.Api.Client.V1.PortalUsers.POCOs
{
    public class PortalUserDTO
    {
        public Guid Id { get; set; }
    }
}
