/*
 * Generic Json.NET converter between a string-keyed dictionary of TValue and a JSON object with
 * one property per entry. Unlike the fixed-type converters beside it, it reads and writes values
 * through the calling serializer, so that serializer's settings and converters apply to TValue.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Portal.DataModel.Cerberus.Utilities
{
    internal class DictionaryStringObjectConverter<TValue> : JsonConverter
    {
        public override bool CanRead => true;

        public override bool CanWrite => true;

        public override bool CanConvert(Type objectType)
        {
            return typeof(System.Collections.Generic.IDictionary<string, TValue>).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            // Entries go into an existing dictionary when Json.NET supplies one, and a key that is
            // already there makes Dictionary.Add throw.
            var dict = (System.Collections.Generic.IDictionary<string, TValue>)existingValue
                       ?? new System.Collections.Generic.Dictionary<string, TValue>();

            foreach (var jsonToken in jsonObject.Properties())
            {
                dict.Add(jsonToken.Name, jsonToken.Value.ToObject<TValue>(serializer));
            }

            return dict;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dict = (System.Collections.Generic.IDictionary<string, TValue>)value;

            var jsonObject = new JObject();
            foreach (var pair in dict)
                jsonObject.Add(pair.Key, JObject.FromObject(pair.Value, serializer));

            jsonObject.WriteTo(writer);
        }
    }
}
