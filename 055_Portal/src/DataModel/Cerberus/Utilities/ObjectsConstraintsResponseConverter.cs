/*
 * Read-only Json.NET converter that picks the concrete constraint type from each object's "type"
 * field. An absent or unreadable type yields null for that item, and AuthMode yields an
 * AuthObjectsConstraints. Any other recognized type, such as IpAddress, throws
 * ArgumentOutOfRangeException.
 */
using System;

using Portal.DataModel.Common.Serialization.Json;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Portal.DataModel.Cerberus.Utilities
{
    internal class ObjectsConstraintsResponseConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        private const string TypeFieldName = "type";

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var token = JObject.Load(reader);
            if (token == null)
            {
                return null;
            }

            ConstraintType constraintType;
            if (!token.TryGetEnum(TypeFieldName, out constraintType, true))
            {
                return null;
            }
            if (constraintType == ConstraintType.AuthMode)
            {
                // The object is converted with default settings rather than the calling
                // serializer, but converters declared by attributes on AuthObjectsConstraints
                // still apply.
                return token.ToObject<AuthObjectsConstraints>();
            }

            throw new ArgumentOutOfRangeException(nameof(constraintType));
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IObjectsConstraints).IsAssignableFrom(objectType);
        }
    }
}
