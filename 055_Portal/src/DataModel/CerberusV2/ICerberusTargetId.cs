/*
 * Defines a Cerberus target id, read through CerberusTargetIdJsonConverter, with CerberusObjectId
 * as its object variant. CerberusObjectId has value equality on its wrapped Object. Equals(object)
 * requires the exact same runtime type, and the interface Equals and both operators route through
 * it.
 */
using System;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    [JsonConverter(typeof(CerberusTargetIdJsonConverter))]
    public interface ICerberusTargetId
    {
        CerberusTargetType Type { get; }
    }

    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class CerberusObjectId : ICerberusTargetId, IEquatable<ICerberusTargetId>
    {
        public CerberusObjectId(Object id)
        {
            Id = id;
        }

        public Object Id { get; }
        /// <summary>
        /// A constant, so every CerberusObjectId reports Object.
        /// </summary>
        public CerberusTargetType Type => CerberusTargetType.Object;

        public bool Equals(ICerberusTargetId other)
        {
            return Equals((object)other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((CerberusObjectId)obj);
        }

        /// <summary>
        /// Hashes only Id, matching equality, so equal ids give equal hashes; a null Id hashes to
        /// 0.
        /// </summary>
        public override int GetHashCode()
        {
            return Id == null ? 0 : Id.GetHashCode();
        }

        public static bool operator ==(CerberusObjectId left, CerberusObjectId right)
        {
            // object.Equals handles nulls: two nulls are equal, a single null is not, and
            // otherwise left.Equals(right) decides.
            return Equals(left, right);
        }

        public static bool operator !=(CerberusObjectId left, CerberusObjectId right)
        {
            return !Equals(left, right);
        }

        protected bool Equals(CerberusObjectId other)
        {
            return Id.Equals(other.Id);
        }
    }
}
