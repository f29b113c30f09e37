/*
 * Pairs a group id with its requisites, and keeps the group's name under the "base/name" key.
 */
using System;
using Newtonsoft.Json;

namespace Portal.Requisites
{
    public class Group : IEntity, IRequisitesEntity
    {
        [JsonConstructor]
        public Group(Guid id, Requisites requisites)
        {
            Id = id;
            Requisites = requisites;
        }

        [Obsolete("Use base/name requisite instead of 2nd parameter")]
        public Group(Guid id, string name, Requisites requisites)
            : this(id, requisites)
        {
            // The chained constructor has already set both properties; this one then replaces a
            // null requisites with an empty set so the name can be stored.
            Id = id;
            Requisites = requisites ?? new Requisites();
            if (name != null)
                Requisites["base/name"] = name;
        }

        [JsonProperty(Required = Required.Always)]
        public Guid Id { get; }

        [Obsolete("Use base/name requisite instead")]
        [JsonProperty(Required = Required.Default)]
        public string Name => Requisites?.GetValueOrNull("base/name");

        [JsonProperty(Required = Required.Default)]
        public Requisites Requisites { get; }
    }
}
