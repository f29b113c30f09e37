/*
 * Converts an Object to and from a single JSON string. Writing emits the value's ToString text,
 * and reading parses the string through Object.FromString.
 */
using System;
using Newtonsoft.Json;
using Portal.DataModel.Cerberus.Entities;

namespace Portal.DataModel.CerberusV2
{
    internal class ObjectJsonConverter : JsonConverter
    {
        public override bool CanRead => true;
        public override bool CanWrite => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A non-null existing value wins, and the incoming string is ignored.
            if (existingValue != null)
            {
                return existingValue;
            }

            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // The token must be a string, or the cast fails.
            return Object.FromString((string)reader.Value);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Object);
        }
    }
}
