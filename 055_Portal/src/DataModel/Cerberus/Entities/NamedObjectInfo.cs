/*
 * Adds a name to ObjectInfo and extends its value equality. Equals(object) rejects null and any
 * object of a different runtime type. The protected Equals then compares the base description
 * before Name, so equality means the same type, description and name.
 */
using System;

namespace Portal.DataModel.Cerberus.Entities
{
    public class NamedObjectInfo : ObjectInfo
    {
        public NamedObjectInfo(string name, string description = null)
            : base(description)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString()
        {
            return "Name:" + Name + ", " + base.ToString();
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

            return Equals((NamedObjectInfo)obj);
        }

        public override int GetHashCode()
        {
            // Computed as (description hash * 397) XOR name hash, because * binds before ^; a null
            // Name contributes 0.
            return base.GetHashCode() * 397 ^ (Name != null ? Name.GetHashCode() : 0);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Стили именования", Justification = "Нужно для нормальной работы")]
        protected bool Equals(NamedObjectInfo other)
        {
            return base.Equals(other) && Name == other.Name;
        }
    }
}
