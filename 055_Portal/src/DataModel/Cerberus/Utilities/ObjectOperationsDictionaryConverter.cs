/*
 * Json.NET converter between a dictionary of ObjectOperations and a JSON object whose values are
 * plain string arrays. Reading {"doc": ["read"]} gives dict["doc"].AllowedOperations = [read], and
 * writing reverses the mapping. Each ObjectOperations is flattened to its AllowedOperations list
 * on the way out.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Portal.DataModel.Cerberus.Utilities
{
    internal class ObjectOperationsDictionaryConverter : JsonConverter
    {
        public override bool CanRead => true;

        public override bool CanWrite => true;

        public override bool CanConvert(Type objectType)
        {
            return typeof(IDictionary<string, ObjectOperations>).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            // An existing dictionary supplied by Json.NET is filled in place, and a duplicate key
            // makes Dictionary.Add throw.
            var dict = (IDictionary<string, ObjectOperations>)existingValue
                        ?? new Dictionary<string, ObjectOperations>();

            foreach (var jsonToken in jsonObject.Properties())
            {
                // The array is read with default settings rather than through the calling
                // serializer.
                var valueArray = jsonToken.Value.ToObject<List<string>>();
                dict.Add(jsonToken.Name, new ObjectOperations() { AllowedOperations = valueArray });
            }

            return dict;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dictionary = (IDictionary<string, ObjectOperations>)value;

            var jsonObject = new JObject();
            foreach (var pair in dictionary)
            {
                var allowedOperations = pair.Value.AllowedOperations;
                jsonObject.Add(pair.Key, new JArray(allowedOperations));
            }

            jsonObject.WriteTo(writer);
        }
    }
}
