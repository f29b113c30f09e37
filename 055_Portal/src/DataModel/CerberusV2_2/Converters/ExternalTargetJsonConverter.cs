/*
 * Reads an external target from JSON whose "Id" object carries a "Type" and an inner "Id" GUID;
 * writing is switched off and throws NotSupportedException.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Portal.DataModel.Cerberus.Utilities;
using Portal.DataModel.CerberusV2_2.Entities.Integrations.ExternalTarget;
using Portal.DataModel.CerberusV2_2.Entities.Integrations.PandoraResource;
using Portal.DataModel.Common.Serialization.Json;

namespace Portal.DataModel.CerberusV2_2.Converters
{
    internal class ExternalTargetJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            if (jsonObject == null)
                return null;

            if (!jsonObject.TryGetValue("Id", StringComparison.OrdinalIgnoreCase, out var idToken))
                return null;

            // The outer Id is converted to an object; lookups match case-insensitively, and a
            // missing key or unreadable Type yields null.
            var idObject = idToken.ToObject<JObject>();
            if (!SerializationHelpers.TryGetEnum<ExternalTargetType>(idObject, "Type", out var externalTargetType, ignoreCase: true))
                return null;

            // Only this one target type is handled: any other parsed value throws
            // ArgumentOutOfRangeException, while a missing inner Id returns null.
            if (externalTargetType == ExternalTargetType.PandoraResource)
            {
                if (idObject.TryGetValue("Id", StringComparison.OrdinalIgnoreCase, out var pandoraResourceIdToken))
                    return new PandoraResource(new PandoraResourceId(pandoraResourceIdToken.ToObject<Guid>()));

                return null;
            }

            throw new ArgumentOutOfRangeException(nameof(externalTargetType));
        }

        /// <summary>
        /// Accepts every type, so the converter does no type filtering of its own.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }
}
