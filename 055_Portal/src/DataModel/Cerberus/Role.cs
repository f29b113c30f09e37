/*
 * List-type role: Type is always RolesType.List, and equality and hashing use type, name, service
 * and description, with the strings compared ordinally and case-sensitively.
 */
namespace Portal.DataModel.Cerberus
{
    public class Role : BaseRole
    {
        private const string KeyDelimeter = "/";

        public Role()
        {
        }

        /// <summary>
        /// Copies name, service and description; Type needs no copy because the override fixes it.
        /// </summary>
        public Role(Role role)
        {
            Name = role.Name;
            Service = role.Service;
            Description = role.Description;
        }


        public override RolesType Type
        {
            get { return RolesType.List; }
        }

        public override string ToString()
        {
            return $"Service:{Service}, Type:{Type}, Name:{Name}, Description:{Description}";
        }

        /// <summary>
        /// Folds each field as (hash * 397) ^ next, with 0 for null fields, in an unchecked context
        /// so overflow wraps instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Service != null ? Service.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Description != null ? Description.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Type.GetHashCode();
                return hashCode;
            }
        }

        #region equal

        private bool Equals(Role other)
        {
            return other.Type == Type
                   && string.Equals(Name, other.Name)
                   && string.Equals(Service, other.Service)
                   && string.Equals(Description, other.Description);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the same runtime type, so a Role never equals a RestrictionRole or any
            // other subclass.
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((Role) obj);
        }

        #endregion
    }
}
