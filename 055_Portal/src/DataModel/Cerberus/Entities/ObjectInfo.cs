/*
 * Root of the described-object hierarchy. It holds an immutable description and defines value
 * equality and hashing on it, which NamedObjectInfo and Object extend. Equality also demands the
 * exact same runtime type.
 */
using System.Diagnostics.CodeAnalysis;

namespace Portal.DataModel.Cerberus.Entities
{
    public class ObjectInfo
    {
        public ObjectInfo(string description = null)
        {
            // A null description is stored as an empty string, so new ObjectInfo() equals new
            // ObjectInfo("") and both hash alike.
            Description = description ?? string.Empty;
        }

        public string Description { get; }

        public override string ToString()
        {
            return "Description:" + Description;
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

            return Equals((ObjectInfo)obj);
        }

        public override int GetHashCode()
        {
            return Description == null ? 0 : Description.GetHashCode();
        }

        [SuppressMessage("Style", "IDE1006:Стили именования", Justification = "Нужно для нормальной работы")]
        protected bool Equals(ObjectInfo other)
        {
            // Uses an ordinal, case-sensitive string comparison.
            return Description == other.Description;
        }
    }
}
