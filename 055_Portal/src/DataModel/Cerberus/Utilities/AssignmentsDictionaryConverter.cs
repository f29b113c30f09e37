/*
 * Json.NET converter between a dictionary of string lists and a JSON object whose property values
 * are string arrays, so {"r": ["a","b"]} maps to dict["r"] = [a, b] and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Portal.DataModel.Cerberus.Utilities
{
    internal class AssignmentsDictionaryConverter : JsonConverter
    {
        public override bool CanRead => true;

        public override bool CanWrite => true;

        public override bool CanConvert(Type objectType)
        {
            return typeof(IDictionary<string, List<string>>).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            // When Json.NET supplies an existing dictionary, entries are added to it instead of
            // replacing it, and a key that is already present makes Dictionary.Add throw.
            var dict = (IDictionary<string, List<string>>)existingValue ?? new Dictionary<string, List<string>>();

            foreach (var jsonToken in jsonObject.Properties())
            {
                // The values are converted without the calling serializer, so its settings and
                // converters do not apply to them.
                var value = jsonToken.Value.ToObject<List<string>>();
                dict.Add(jsonToken.Name, value);
            }

            return dict;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dictionary = (IDictionary<string, List<string>>)value;

            var jsonObject = new JObject();
            foreach (var pair in dictionary)
            {
                jsonObject.Add(pair.Key, new JArray(pair.Value));
            }

            jsonObject.WriteTo(writer);
        }
    }
}
