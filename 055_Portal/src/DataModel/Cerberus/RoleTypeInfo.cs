/*
 * Carries a role's type, written to JSON as its enum name; subclasses override it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Portal.DataModel.Cerberus
{
    public class RoleTypeInfo
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public virtual RolesType Type { get; set; }
    }
}
