/*
 * Adds a service name to NamedObjectInfo, giving a value compared on exact runtime type,
 * Description, Name and ServiceName. The protected Equals reaches NamedObjectInfo's comparison
 * through base.Equals. GetHashCode folds ServiceName into the parent hash the same way the parent
 * folds in Name, so equal values hash alike.
 */
using System;

namespace Portal.DataModel.Cerberus.Entities
{
    public class Object : NamedObjectInfo
    {
        public Object(string name, string serviceName, string description = null)
            : base(name, description)
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; }

        public override string ToString()
        {
            // Prefixes the parent text, giving for example "Service:s, Name:n, Description:d".
            return "Service:" + ServiceName + ", " + base.ToString();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Стили именования", Justification = "Нужно для нормальной работы")]
        protected bool Equals(Object other)
        {
            return base.Equals(other) && ServiceName == other.ServiceName;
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

            return Equals((Object)obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() * 397 ^ (ServiceName != null ? ServiceName.GetHashCode() : 0);
        }
    }
}
