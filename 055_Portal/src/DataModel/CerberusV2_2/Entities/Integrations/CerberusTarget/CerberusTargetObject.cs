/*
 * Represents a target made of one object plus the operations and operation groups allowed on it,
 * and gives it value equality. Equality and hashing look only at the object. Two targets for the
 * same object with different allowed lists therefore compare equal and share a hash code.
 */
namespace Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget
{
    using System;
    using System.Collections.Generic;

    public class CerberusTargetObject : ICerberusTarget, IEquatable<ICerberusTarget>, IEquatable<CerberusTargetObject>
    {
        internal CerberusTargetObject(CerberusV2.Object @object, IReadOnlyList<string> allowedOperations, IReadOnlyList<string> allowedOperationsGroups)
        {
            Object = @object;
            // A null list becomes an empty one, so readers of AllowedOperations and
            // AllowedOperationsGroups need no null check.
            AllowedOperations = allowedOperations ?? new List<string>();
            AllowedOperationsGroups = allowedOperationsGroups ?? new List<string>();
        }

        public CerberusTargetType Type => CerberusTargetType.Object;

        public CerberusV2.Object Object { get; }

        public IReadOnlyList<string> AllowedOperations { get; }

        public IReadOnlyList<string> AllowedOperationsGroups { get; }

        public bool Equals(CerberusTargetObject other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // The exact-type test keeps a subclass instance from equaling a base instance even
            // when the objects match.
            return other.GetType() == GetType() && Object.Equals(other.Object);
        }

        public bool Equals(ICerberusTarget other)
        {
            return other is CerberusTargetObject cerberusTargetObject && Equals(cerberusTargetObject);
        }

        public override bool Equals(object obj)
        {
            return obj is CerberusTargetObject cerberusTargetObject && Equals(cerberusTargetObject);
        }

        public override int GetHashCode()
        {
            return Object?.GetHashCode() ?? 0;
        }
    }
}
