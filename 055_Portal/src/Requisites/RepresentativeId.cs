/*
 * Holds the user and organization Guids that identify a representative; both are set once in the
 * constructor.
 */
using System;

namespace Portal.Requisites
{
    public class RepresentativeId
    {
        public RepresentativeId(Guid userId, Guid organizationId)
        {
            UserId = userId;
            OrganizationId = organizationId;
        }

        public Guid UserId { get; }

        public Guid OrganizationId { get; }
    }
}
