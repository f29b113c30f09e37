/*
 * Role defined by a restriction expression, marked Obsolete with error set, so referencing it
 * fails to compile. Equality covers type, name, service, description and expression, and the
 * expression comparison ignores case under the invariant culture. GetHashCode folds the same
 * fields and uses a case-insensitive hash for the expression, so equal roles hash alike.
 */
using System;

namespace Portal.DataModel.Cerberus
{
    [Obsolete("Данная функциональность скоро перестанет поддерживаться в сервисе. Используйте роли Pandora или портальные группы пользователей", true)]
    public class RestrictionRole : BaseRole
    {
        public RestrictionRole() { }

        /// <summary>
        /// Copies all four settable fields from role; a null role throws NullReferenceException.
        /// </summary>
        public RestrictionRole(RestrictionRole role)
        {
            Name = role.Name;
            Service = role.Service;
            Description = role.Description;
            RestrictionExpression = role.RestrictionExpression;
        }

        public string RestrictionExpression { get; set; }

        public override RolesType Type => RolesType.Restriction;

        public override string ToString()
        {
            return $"Service:{Service}" +
                   $", Name:{Name}" +
                   $", Type:{Type.ToString()}" +
                   $" Description:{Description}" +
                   $", RestrictionExpression: {RestrictionExpression}";
        }
        #region equal 

        /// <summary>
        /// Example: expressions "A=1" and "a=1" match, while names "A" and "a" do not, since only
        /// the expression ignores case.
        /// </summary>
        private bool Equals(RestrictionRole other)
        {
            return other.Type == Type
                && string.Equals(Name, other.Name)
                && string.Equals(Service, other.Service)
                && string.Equals(Description, other.Description)
                && string.Equals(RestrictionExpression, other.RestrictionExpression, StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The runtime types must match exactly, so a subclass instance never equals a
            // RestrictionRole.
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((RestrictionRole) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Service != null ? Service.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Description != null ? Description.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (RestrictionExpression != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(RestrictionExpression) : 0);
                hashCode = (hashCode * 397) ^ Type.GetHashCode();
                return hashCode;
            }
        }

        #endregion
    }
}
