/*
 * Tags a key value as either a plain key or its hash. Callers build one through Plain or Hash,
 * which set Type and Value together.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Portal.ApiKeys
{
    public class KeyIdentity
    {
        public static KeyIdentity Plain(string apiKey)
        {
            return new KeyIdentity(KeyIdentityType.Plain, apiKey);
        }

        public static KeyIdentity Hash(string hash)
        {
            return new KeyIdentity(KeyIdentityType.Hash, hash);
        }

        internal KeyIdentity(KeyIdentityType type, string value)
        {
            Type = type;
            Value = value;
        }

        /// <summary>
        /// Parameterless internal constructor: Type keeps its default value and Value stays null
        /// until the setters are used.
        /// </summary>
        internal KeyIdentity()
        {
        }

        /// <summary>
        /// StringEnumConverter writes Type as its name, such as "Plain" or "Hash", rather than as a
        /// number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public KeyIdentityType Type { get; set; }

        public string Value { get; set; }
    }
}
