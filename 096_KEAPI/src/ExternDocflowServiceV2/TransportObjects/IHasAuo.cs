/*
 * Exposes an object's abonent, user and organization ids.
 */
using System;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public interface IHasAuo
    {
        Guid AbonentId { get; }
        Guid UserId { get; }

        Guid OrganizationId { get; }
    }
}
