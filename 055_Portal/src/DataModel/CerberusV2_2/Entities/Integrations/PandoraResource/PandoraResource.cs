/*
 * Represents an external target identified by a PandoraResourceId, and gives it value equality
 * based on that id alone.
 */
namespace Portal.DataModel.CerberusV2_2.Entities.Integrations.PandoraResource
{
    using System;
    using ExternalTarget;

    public class PandoraResource : IExternalTarget, IEquatable<IExternalTarget>, IEquatable<PandoraResource>
    {
        public PandoraResource(PandoraResourceId id)
        {
            Id = id;
        }

        /// <summary>
        /// The explicit implementation lets the interface expose the id as IExternalTargetId, while
        /// the public Id property keeps the concrete PandoraResourceId type.
        /// </summary>
        IExternalTargetId IExternalTarget.Id => Id;

        public PandoraResourceId Id { get; }

        public bool Equals(PandoraResource other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // The exact-type test keeps subclasses from equaling this type; after that, the
            // comparison defers to PandoraResourceId.Equals.
            return other.GetType() == GetType() && Id.Equals(other.Id);
        }

        public bool Equals(IExternalTarget other)
        {
            return other is PandoraResource pandoraResource && Equals(pandoraResource);
        }

        public override bool Equals(object obj)
        {
            return obj is PandoraResource pandoraResource && Equals(pandoraResource);
        }

        public override int GetHashCode()
        {
            return Id?.GetHashCode() ?? 0;
        }
    }
}
