/*
 * Represents a target made of a set of role names, with equality that ignores the order the roles
 * were given in. The constructor sorts the names once. That lets Equals compare position by
 * position and lets GetHashCode fold the names in sequence while still agreeing with Equals.
 */
namespace Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CerberusTargetRoles : ICerberusTarget, IEquatable<ICerberusTarget>, IEquatable<CerberusTargetRoles>
    {
        internal CerberusTargetRoles(IEnumerable<string> roles)
        {
            if (roles == null)
                roles = Enumerable.Empty<string>();
            // Sorting stores both ["b","a"] and ["a","b"] as ["a","b"]. Duplicates are kept, so
            // ["a","a"] does not equal ["a"].
            Roles = roles.OrderBy(r => r).ToList();
        }

        public CerberusTargetType Type => CerberusTargetType.Role;

        public IReadOnlyList<string> Roles { get; }

        public bool Equals(CerberusTargetRoles other)
        {
            if (ReferenceEquals(other, null))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (other.GetType() != GetType())
                return false;

            if (Roles.Count != other.Roles.Count)
                return false;

            for (var i = 0; i < Roles.Count; i++)
            {
                if (Roles[i] != other.Roles[i])
                    return false;
            }

            return true;
        }

        public bool Equals(ICerberusTarget other)
        {
            return !ReferenceEquals(null, other)
                && other is CerberusTargetRoles cerberusTargetRoles
                && Equals(cerberusTargetRoles);
        }

        public override bool Equals(object obj)
        {
            return !ReferenceEquals(null, obj) && obj is CerberusTargetRoles cerberusTargetRoles && Equals(cerberusTargetRoles);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each step multiplies the running hash by 397 and XORs in the next role's hash,
                // and unchecked lets the product wrap instead of throwing. An empty list hashes to
                // 0.
                return Roles.Aggregate(0, (hash, role) => hash * 397 ^ role.GetHashCode());
            }
        }

        public static bool operator ==(CerberusTargetRoles left, CerberusTargetRoles right) => object.Equals(left, right);

        public static bool operator !=(CerberusTargetRoles left, CerberusTargetRoles right) => !object.Equals(left, right);
    }
}
