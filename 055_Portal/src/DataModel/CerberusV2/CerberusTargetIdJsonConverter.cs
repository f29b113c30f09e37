/*
 * Read-only converter for ICerberusTargetId. It loads a JSON object and reads its Type; for the
 * Object type it converts the Id property into an Object and wraps it in CerberusObjectId.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Portal.DataModel.Common.Serialization.Json;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class CerberusTargetIdJsonConverter : JsonConverter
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

            // An unreadable Type yields null instead of an exception.
            if (!obj.TryGetEnum("Type", out CerberusTargetType externalTargetType, true))
            {
                return null;
            }

            // The Id key is matched case-insensitively, so "id" and "ID" both work.
            if (externalTargetType == CerberusTargetType.Object && obj.TryGetValue("Id", StringComparison.OrdinalIgnoreCase, out var idToken))
            {
                return new CerberusObjectId(idToken.ToObject<Object>());
            }

            // Reached for any type other than Object, and also for an Object type with no Id
            // property.
            throw new ArgumentOutOfRangeException(nameof(externalTargetType));
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(ICerberusTargetId).IsAssignableFrom(objectType);
        }
    }
}
