/*
 * Immutable external target identified by a PandoraResourceId, carrying allowed operation and
 * group names. Equality needs the same runtime type, an equal Id and the same name sets, while
 * hashing uses Id alone, so equal resources hash alike. Its constructor is internal, and
 * ExternalTargetJsonConverter calls it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class PandoraResource : IExternalTarget, IEquatable<IExternalTarget>
    {
        internal PandoraResource(PandoraResourceId id, List<string> allowedOperations, List<string> allowedOperationsGroups)
        {
            Id = id;
            // Null lists become empty, so the set comparisons in Equals never see null.
            AllowedOperationsGroups = allowedOperationsGroups ?? new List<string>();
            AllowedOperations = allowedOperations ?? new List<string>();
        }

        /// <summary>
        /// This explicit implementation exposes the typed Id as an IExternalTargetId.
        /// </summary>
        IExternalTargetId IExternalTarget.Id => Id;
        public PandoraResourceId Id { get; }
        public List<string> AllowedOperations { get; }
        public List<string> AllowedOperationsGroups { get; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Стили именования", Justification = "<Ожидание>")]
        protected bool Equals(PandoraResource other)
        {
            // Each Except pair checks both directions, so the lists compare as sets:
            // ["read","write"] equals ["write","read","read"], but "Read" differs from "read".
            return Id.Equals(other.Id) &&
                   !AllowedOperations.Except(other.AllowedOperations).Any() &&
                   !other.AllowedOperations.Except(AllowedOperations).Any() &&
                   !AllowedOperationsGroups.Except(other.AllowedOperationsGroups).Any() &&
                   !other.AllowedOperationsGroups.Except(AllowedOperationsGroups).Any();
        }

        public bool Equals(IExternalTarget other)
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

            return Equals((PandoraResource)obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
