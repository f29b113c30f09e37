/*
 * Identifies an external target of the PandoraResource type by a Guid, with value equality on that
 * Guid.
 */
using System;

namespace Portal.DataModel.CerberusV2
{
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class PandoraResourceId : IExternalTargetId, IEquatable<IExternalTargetId>
    {
        public PandoraResourceId(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        public ExternalTargetType Type
        {
            get { return ExternalTargetType.PandoraResource; }
        }

        protected bool Equals(PandoraResourceId other)
        {
            return Id.Equals(other.Id);
        }

        /// <summary>
        /// Routes through Equals(object), so only another PandoraResourceId of the exact same
        /// runtime type and Id is equal; null gives false.
        /// </summary>
        public bool Equals(IExternalTargetId other)
        {
            return Equals((object)other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((PandoraResourceId) obj);
        }

        public override int GetHashCode()
        {
            // Hashing only Id matches the Id-based equality.
            return Id.GetHashCode();
        }
    }
}
