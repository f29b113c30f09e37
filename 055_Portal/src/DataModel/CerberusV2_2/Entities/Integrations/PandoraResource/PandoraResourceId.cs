/*
 * Wraps a Guid as the id of an external target whose type is always PandoraResource, taking
 * equality and hashing from the Guid.
 */
namespace Portal.DataModel.CerberusV2_2.Entities.Integrations.PandoraResource
{
    using System;
    using ExternalTarget;
    using Newtonsoft.Json;

    public class PandoraResourceId : IExternalTargetId, IEquatable<IExternalTargetId>, IEquatable<PandoraResourceId>
    {
        /// <summary>
        /// Newtonsoft.Json uses this internal constructor when deserializing, matching the JSON
        /// property to the id parameter by name.
        /// </summary>
        [JsonConstructor]
        internal PandoraResourceId(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        public ExternalTargetType Type => ExternalTargetType.PandoraResource;

        public bool Equals(PandoraResourceId other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return other.GetType() == GetType() && Id.Equals(other.Id);
        }

        public bool Equals(IExternalTargetId other)
        {
            return other is PandoraResourceId pandoraResource && Equals(pandoraResource);
        }

        public override bool Equals(object obj)
        {
            return obj is PandoraResourceId pandoraResource && Equals(pandoraResource);
        }

        public override int GetHashCode()
        {
            // Hashing the Guid keeps GetHashCode consistent with Equals, which also compares only
            // the Guid.
            return Id.GetHashCode();
        }
    }
}
