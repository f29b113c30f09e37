/*
 * Read-only converter that builds a subject identity from a JSON object according to its Type
 * field. It passes the value to the matching constructor: a session id, an API key, a portal user
 * Guid or an application Guid. A JSON null or an unreadable Type gives null; any other type
 * throws.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Portal.DataModel.Common.Serialization.Json;

namespace Portal.DataModel.CerberusV2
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
                    return new AuthSidIdentity(obj.GetStringOrNull("SessionId"));
                case IdentityType.ApiKey:
                    return new ApiKeyIdentity(obj.GetStringOrNull("ApiKey"));
                case IdentityType.PortalUserId:
                    // Guid.Parse throws on a null or malformed string, so a bad UserId or AppId
                    // fails the read instead of producing an empty id.
                    return new PortalUserIdentity(Guid.Parse(obj.GetStringOrNull("UserId")));
                case IdentityType.ApplicationId:
                    return new PortalApplicationIdentity(Guid.Parse(obj.GetStringOrNull("AppId")));
                default:
                    // Each new IdentityType value needs a case here, or reading it throws.
                    throw new ArgumentOutOfRangeException(nameof(identityType));
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(ISubjectIdentity).IsAssignableFrom(objectType);
        }
    }
}
