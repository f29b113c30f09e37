/*
 * Gives the Newtonsoft.Json settings of API v2, whose nested converter maps enum members to and
 * from the names set on them with [JsonProperty]. Names found by reflection are cached per enum
 * type and member in one shared concurrent dictionary, so writing and reading share a single
 * lookup.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using TelnoVik.LIT.KELite.Tools.Json.Formatting;

namespace KE.API.ExternDocflowServiceV2
{
    /// <summary>
    /// JSON of API v2: dashed member names (docflow-id), ISO dates, enums as the urn their [JsonProperty] names.
    /// </summary>
    public static class ApiV2JsonSerializerSettingsProvider
    {
        /// <summary>
        /// Each read of this property builds new settings, so a caller that changes its copy leaves
        /// the others untouched.
        /// </summary>
        public static JsonSerializerSettings Settings => new JsonSerializerSettings
            {
                ContractResolver = new DashedContractResolver(),
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                Converters = {new UrnEnumConverter()}
            };

        /// <summary>
        /// Writes an enum member as the name its [JsonProperty] gives (else its own name) and reads it back by either.
        /// </summary>
        private class UrnEnumConverter : JsonConverter
        {
            /// <summary>
            /// Nullable enums are accepted too, through their underlying type.
            /// </summary>
            public override bool CanConvert(Type objectType) => (Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                if (value == null)
                {
                    writer.WriteNull();
                    return;
                }
                // A boxed nullable enum reports the enum type itself here. Example: a member
                // Active marked [JsonProperty("is-active")] is written as "is-active"; a member
                // without the attribute, or a value that is no single member, is written as its
                // ToString text.
                writer.WriteValue(GetName(value.GetType(), value.ToString()));
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var enumType = Nullable.GetUnderlyingType(objectType) ?? objectType;
                if (reader.TokenType == JsonToken.Null)
                    return null;
                // Numbers are turned into the enum as they are, with no check that the value is
                // defined.
                if (reader.TokenType == JsonToken.Integer)
                    return Enum.ToObject(enumType, Convert.ToInt64(reader.Value));
                var text = reader.Value?.ToString();
                // Text matches either the attribute name or the member name, ignoring case; the
                // first member that matches wins, and with no match the read fails.
                foreach (var name in Enum.GetNames(enumType))
                    if (string.Equals(GetName(enumType, name), text, StringComparison.OrdinalIgnoreCase) || string.Equals(name, text, StringComparison.OrdinalIgnoreCase))
                        return Enum.Parse(enumType, name);
                throw new JsonSerializationException($"Неизвестное значение '{text}' для {enumType.Name}");
            }

            /// <summary>
            /// Keyed by the type's full name and the member, so equal member names in different
            /// enums don't collide; under concurrent first use the factory may run twice, with the
            /// same result.
            /// </summary>
            private static string GetName(Type enumType, string memberName) =>
                names.GetOrAdd(enumType.FullName + "." + memberName, _ =>
                    enumType.GetField(memberName)?.GetCustomAttributes(typeof(JsonPropertyAttribute), false)
                            .OfType<JsonPropertyAttribute>().FirstOrDefault()?.PropertyName ?? memberName);

            private static readonly ConcurrentDictionary<string, string> names = new ConcurrentDictionary<string, string>();
        }
    }
}
