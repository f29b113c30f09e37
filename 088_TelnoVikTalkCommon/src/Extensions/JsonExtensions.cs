/*
 * Holds one shared JsonSerializerOptions instance and thin serialize and deserialize wrappers that
 * all use it, plus a helper for reading a string property from a JsonElement.
 */
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class JsonExtensions
    {
        /// <summary>
        /// WhenWritingDefault drops nulls and default values such as 0 and false on output. Names,
        /// dictionary keys and enum values are camelCase, and Basic Latin and Cyrillic text is
        /// written unescaped.
        /// </summary>
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions
                                                               {
                                                                   DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
                                                                   PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                                                                   DictionaryKeyPolicy = JsonNamingPolicy.CamelCase,
                                                                   Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic),
                                                                   Converters =
                                                                   {
                                                                       new JsonStringEnumConverter(JsonNamingPolicy.CamelCase)
                                                                   },
                                                                   TypeInfoResolver = JsonSerializerOptions.Default.TypeInfoResolver
                                                               };

        /// <summary>
        /// Serializing as object makes the runtime type, not the static type, decide which
        /// properties are written.
        /// </summary>
        public static byte[] SerializeToUtf8Bytes(object data) =>
            JsonSerializer.SerializeToUtf8Bytes<object>(data, Options);

        public static string Serialize(object data) => JsonSerializer.Serialize<object>(data, Options);

        public static T? ToObject<T>(this JsonElement element) => JsonSerializer.Deserialize<T>(element, Options);

        /// <summary>
        /// Throws InvalidOperationException when deserialization yields null, as it does for a JSON
        /// null element.
        /// </summary>
        public static T EnsureObject<T>(this JsonElement element) => element.ToObject<T>() ?? throw new InvalidOperationException("Элемент имеет неверный формат");

        public static T? Deserialize<T>(string data) => JsonSerializer.Deserialize<T>(data, Options);

        public static string ReadStringProperty(
            this JsonElement obj,
            string propertyName,
            bool ensureExist = true)
        {
            if (!obj.TryGetProperty(propertyName, out var property))
            {
                if (ensureExist)
                    throw new KeyNotFoundException($"Object must have a '{propertyName}' property");
                return string.Empty;
            }

            if (property.ValueKind == JsonValueKind.String)
                return property.GetString()!;

            // A property that exists but is not a string, such as {"age": 5} read as "age", is
            // treated like a missing one: an exception when ensureExist is true, otherwise an
            // empty string.
            return ensureExist
                       ? throw new KeyNotFoundException($"Object must have a text '{propertyName}' property")
                       : string.Empty;
        }
    }
}
