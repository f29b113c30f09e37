/*
 * Read-only converter that picks a concrete violation class from the JSON Type field and then
 * fills it from the same JSON. It recognizes three violation kinds; a JSON null or an unreadable
 * Type gives null, and any other type throws.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Portal.DataModel.Common.Serialization.Json;

namespace Portal.DataModel.CerberusV2
{
    internal class ViolationJsonConverter : JsonConverter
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

            if (!obj.TryGetEnum("Type", out ViolationType violationType, true))
            {
                return null;
            }

            // The instance is created empty first so that its members can be populated afterwards.
            IViolation violation;
            switch (violationType)
            {
                case ViolationType.NotAllowedAuthenticationMethod:
                    violation = new NotAllowedAuthenticationMethodViolation();
                    break;
                case ViolationType.SingleFactorAuthentication:
                    violation = new SingleFactorAuthenticationViolation();
                    break;
                case ViolationType.InsufficientPasswordStrength:
                    violation = new InsufficientPasswordStrengthViolation();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(violationType));
            }

            // JObject.Load has already consumed the original reader, so a new reader over the
            // buffered object feeds Populate. Populate then copies the matching JSON properties
            // onto the chosen instance.
            serializer.Populate(obj.CreateReader(), violation);
            return violation;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IViolation).IsAssignableFrom(objectType);
        }
    }
}
