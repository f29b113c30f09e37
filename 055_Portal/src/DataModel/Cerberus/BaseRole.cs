/*
 * Abstract base for roles holding name, service and description, with the role type inherited from
 * RoleTypeInfo; its JSON goes through RolesJsonConverter.
 */
using Newtonsoft.Json;
using Portal.DataModel.Cerberus.Utilities;

namespace Portal.DataModel.Cerberus
{
    [JsonConverter(typeof(RolesJsonConverter))]
    public abstract class BaseRole : RoleTypeInfo, IEntity
    {
        private const string KeyDelimeter = "/";

        public string Name { get; set; }

        public string Service { get; set; }

        public string Description { get; set; }
    }
}
