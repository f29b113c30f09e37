/*
 * Names a service, optionally narrowed to one role; a null or empty RoleName means the whole
 * service. Equality compares ServiceName and RoleName with ==, and GetHashCode folds both through
 * the default string comparer, which accepts null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.Cerberus.Utilities;

namespace Portal.DataModel.Cerberus
{
    [Obsolete("Use ConstraintsV2 client. Role constraints was removed.")]
    public class ServiceArea
    {
        public ServiceArea(string serviceName, string roleName = null)
        {
            // Null or empty names throw ArgumentException, with the parameter name as its message.
            if (string.IsNullOrEmpty(serviceName))
                throw new ArgumentException(nameof(serviceName));

            ServiceName = serviceName;
            RoleName = roleName;
        }

        public string ServiceName { get; }

        public string RoleName { get; }

        /// <summary>
        /// JsonIgnore'd because the value is derived from RoleName.
        /// </summary>
        [JsonIgnore]
        public bool IsWholeService => string.IsNullOrEmpty(RoleName);

        /// <summary>
        /// Example: ("billing") prints "Whole billing service", and ("billing", "admin") prints
        /// "Role admin in service billing".
        /// </summary>
        public override string ToString()
        {
            return IsWholeService
                ? $"Whole {ServiceName} service"
                : $"Role {RoleName} in service {ServiceName}";
        }

        public override bool Equals(object obj)
        {
            var serviceArea = obj as ServiceArea;
            return serviceArea != null
                   && ServiceName == serviceArea.ServiceName
                   && RoleName == serviceArea.RoleName;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = -361844259;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ServiceName);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(RoleName);
                return hashCode;
            }
        }
    }
}
