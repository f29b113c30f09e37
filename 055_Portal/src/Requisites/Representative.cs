/*
 * A representative links one user and one organization. That pair, held as a RepresentativeId, is
 * its identity, and a non-null requisites set is required.
 */
using System;
using Newtonsoft.Json;

namespace Portal.Requisites
{
    [JsonObject(ItemRequired = Required.Always)]
    public class Representative : IRequisitesEntity
    {
        [JsonConstructor]
        public Representative(RepresentativeId id, Requisites requisites)
        {
            if (requisites == null)
                throw new ArgumentNullException("requisites");

            Id = id;
            Requisites = requisites;
        }

        /// <summary>
        /// A convenience form that builds the id pair and defers to the JSON constructor, so the
        /// null check still runs.
        /// </summary>
        public Representative(Guid userId, Guid organizationId, Requisites requisites)
            : this(new RepresentativeId(userId, organizationId), requisites)
        {
        }

        [Obsolete("Will be removed 27.05.2018")]
        public Guid UserId => Id.UserId;

        [Obsolete("Will be removed 27.05.2018")]
        public Guid OrganizationId => Id.OrganizationId;

        public Requisites Requisites { get; private set; }

        public RepresentativeId Id { get; }
    }
}
