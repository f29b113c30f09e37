/*
 * Describes a service's settings: name, access-check mode, description and principal-type
 * restrictions. The copy constructor gives the copy its own restrictions list, and ToString,
 * GetHashCode and Equals each handle a null restrictions list separately from a filled one. Equals
 * needs the same runtime type and compares the lists through IsEquivalentTo, while GetHashCode
 * sorts the restriction values so list order does not change the hash.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Portal.DataModel.Common;

namespace Portal.DataModel.Cerberus
{
    public class ServiceConfiguration : IEntity
    {
        public ServiceConfiguration()
        {
        }

        public ServiceConfiguration(ServiceConfiguration service)
        {
            if (service == null)
                throw new System.ArgumentNullException(nameof(service));

            Name = service.Name;
            CheckAccessMode = service.CheckAccessMode;
            Description = service.Description;
            // A new list is created, so adding or removing items on the copy does not change the
            // source list.
            if (service.PrincipalTypeRestrictions != null)
            {
                PrincipalTypeRestrictions = new List<ServicePrincipalTypeRestrictions>(service.PrincipalTypeRestrictions.Count);
                PrincipalTypeRestrictions.AddRange(service.PrincipalTypeRestrictions);
            }
        }

        public string Name { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public CheckAccessModes CheckAccessMode { get; set; }

        public List<ServicePrincipalTypeRestrictions> PrincipalTypeRestrictions { get; set; }

        public string Description { get; set; }

        public override string ToString()
        {
            // The PrincipalTypeRestrictions entry starts as an empty string and becomes "[a, b]"
            // below when the list is set.
            var properties = new Dictionary<string, string>
            {
                { nameof(Name), Name },
                { nameof(Description), Description },
                { nameof(CheckAccessMode), CheckAccessMode.ToString() },
                { nameof(PrincipalTypeRestrictions), string.Empty },
            };

            if (PrincipalTypeRestrictions != null)
            {
                var principalRestrictions = PrincipalTypeRestrictions
                    .Select(x => x.ToString())
                    .ToStringWithSeparator(", ");
                properties[nameof(PrincipalTypeRestrictions)] = "[" + principalRestrictions + "]";
            }

            return properties
                .Select(x => x.Key + ": " + x.Value)
                .ToStringWithSeparator(", ");
        }

        public override int GetHashCode()
        {
            // Seeds the hash list with name, mode and description, using 0 for null strings.
            var hashCodes = new List<int>
            {
                Name?.GetHashCode() ?? 0,
                (int) CheckAccessMode,
                Description?.GetHashCode() ?? 0,
            };

            // Restrictions are converted with Convert.ToInt32 and sorted; a null list adds a
            // single 0 instead.
            if (PrincipalTypeRestrictions != null)
            {
                hashCodes.AddRange(PrincipalTypeRestrictions
                    .Select(x => System.Convert.ToInt32(x))
                    .OrderBy(x => x));
            }
            else
            {
                hashCodes.Add(0);
            }

            // Folds from the first entry as (hash * 397) ^ next: for [1, 2, 3, 0], 1*397 XOR 2 is
            // 399, 399*397 XOR 3 is 158400, and 158400*397 XOR 0 is 62884800.
            var hashCode = hashCodes.First();
            foreach (var hc in hashCodes.Skip(1))
            {
                hashCode = (hashCode * 397) ^ hc;
            }
            return hashCode;
        }

        protected bool Equals(ServiceConfiguration other)
        {
            if (other == null)
                return false;

            if (!string.Equals(Name, other.Name))
                return false;
            if (CheckAccessMode != other.CheckAccessMode)
                return false;
            if (!string.Equals(Description, other.Description))
                return false;

            if (!PrincipalTypeRestrictions.IsEquivalentTo(other.PrincipalTypeRestrictions))
                return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((ServiceConfiguration)obj);
        }
    }
}
