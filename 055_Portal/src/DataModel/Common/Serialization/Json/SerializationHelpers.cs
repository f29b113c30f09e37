/*
 * Reads optional typed fields from a JObject, matching field names case-insensitively. When a
 * field is missing or has a different JSON type, these methods return null or false and do not
 * convert the value.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Portal.DataModel.Common.Serialization.Json
{
    internal static class SerializationHelpers
    {
        public static string? GetStringOrNull(this JObject jObject, string fieldName)
        {
            // With OrdinalIgnoreCase, "Name" also matches a property named "name".
            if (!jObject.TryGetValue(fieldName, StringComparison.OrdinalIgnoreCase, out var value))
            {
                return null;
            }
            // A number or boolean gives null here rather than its text, so 5 does not become "5".
            if (value.Type != JTokenType.String)
            {
                return null;
            }
            return value.ToString();
        }

        public static bool? GetBooleanOrNull(this JObject jObject, string fieldName)
        {
            if (!jObject.TryGetValue(fieldName, StringComparison.OrdinalIgnoreCase, out var value))
            {
                return null;
            }
            if (value.Type != JTokenType.Boolean)
            {
                return null;
            }
            return value.ToObject<bool>();
        }

        public static T[]? GetArrayOrNull<T>(this JObject jObject, string fieldName)
        {
            if (!jObject.TryGetValue(fieldName, StringComparison.OrdinalIgnoreCase, out var value))
            {
                return null;
            }
            if (value.Type != JTokenType.Array)
            {
                return null;
            }
            // Only the outer token is checked to be an array. If an element cannot be converted to
            // T, ToObject throws.
            return value.ToObject<T[]>();
        }

        /// <summary>
        /// The field name is matched case-insensitively, but the value is matched
        /// case-insensitively only when ignoreCase is true.
        /// </summary>
        public static bool TryGetEnum<T>(this JObject jObject, string fieldName, out T result, bool ignoreCase = false)
        {
            // Set first so that result holds default on both early-return paths.
            result = default;

            if (!jObject.TryGetValue(fieldName, StringComparison.OrdinalIgnoreCase, out var value))
            {
                return false;
            }
            if (value.Type != JTokenType.String)
            {
                return false;
            }
            return Kontur.Utilities.Enum<T>.TryParse(value.ToString(), ref result, ignoreCase);
        }
    }
}
