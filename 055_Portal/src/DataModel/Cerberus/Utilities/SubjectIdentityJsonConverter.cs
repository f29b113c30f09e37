/*
 * Read-only converter that turns a JSON object into one of three subject identity kinds, chosen by
 * its Type field: a session id, an API key or a portal user Guid. A JSON null or an unreadable
 * Type yields null, and any unhandled type throws.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Portal.DataModel.Common.Serialization.Json;

namespace Portal.DataModel.Cerberus.Utilities
{
    internal class SubjectIdentityJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Checked before JObject.Load, which would fail on a null token.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var obj = JObject.Load(reader);
            if (obj == null)
            {
                return null;
            }

            if (!obj.TryGetEnum("Type", out IdentityType identityType, true))
            {
                return null;
            }

            switch (identityType)
            {
                case IdentityType.AuthSid:
                    return new AuthSidIdentity { SessionId = obj.GetStringOrNull("SessionId") };
                case IdentityType.ApiKey:
                    return new ApiKeyIdentity { ApiKey = obj.GetStringOrNull("ApiKey") };
                case IdentityType.PortalUserId:
                    // Guid.Parse throws when the value is null or not a valid Guid, so a malformed
                    // UserId fails the whole read.
                    return new PortalUserIdentity { UserId = Guid.Parse(obj.GetStringOrNull("UserId")) };
                default:
                    throw new ArgumentOutOfRangeException(nameof(identityType));
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(ISubjectIdentity).IsAssignableFrom(objectType);
        }
    }
}
