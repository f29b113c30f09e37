/*
 * Read-only Json.NET converter that builds a role from a JSON object according to its Type field.
 * CanWrite is false, so writing falls back to default serialization and WriteJson is not called.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Portal.DataModel.Common.Serialization.Json;

namespace Portal.DataModel.Cerberus.Utilities
{
    internal class RolesJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            if (obj == null)
            {
                return null;
            }

            // Returns null instead of failing when TryGetEnum cannot read a RolesType from Type.
            if (!obj.TryGetEnum("Type", out RolesType rolesType))
            {
                return null;
            }

            var service = obj.GetStringOrNull("Service");
            var name = obj.GetStringOrNull("Name");
            var description = obj.GetStringOrNull("Description");
            switch (rolesType)
            {
                case RolesType.Role:
                    return new Role { Service = service, Name = name, Description = description };
                default:
                    // Any RolesType other than Role throws, so each new role kind needs its own
                    // case here.
                    throw new ArgumentOutOfRangeException(nameof(rolesType));
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(BaseRole).IsAssignableFrom(objectType);
        }
    }
}
