/*
 * A service name with role names, where equality treats Roles as a set and requires the same
 * runtime type.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class ServiceModel
    {
        public string Name { get; set; }

        public IList<string> Roles { get; set; }

        protected bool Equals(ServiceModel other)
        {
            // Roles are compared as sets, so order and duplicates don't count; a null Roles list
            // only equals another null Roles list.
            if (Roles == null || other.Roles == null)
                return string.Equals(Name, other.Name) && Roles == other.Roles;
            // Example: ["a","b","a"] and ["b","a"] both become the set {a, b}, so the two models
            // are equal when their names match.
            var thisRoles = new HashSet<string>(Roles);
            var otherRoles = new HashSet<string>(other.Roles);

            return string.Equals(Name, other.Name) && thisRoles.SetEquals(otherRoles);
        }
        /// <summary>
        /// Hashes only Name, so models that are equal by name and role set always hash alike,
        /// whatever the role order.
        /// </summary>
        public override int GetHashCode()
        {
            return Name != null ? Name.GetHashCode() : 0;
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((ServiceModel)obj);
        }
    }
}
