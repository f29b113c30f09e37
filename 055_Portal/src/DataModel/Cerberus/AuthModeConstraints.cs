/*
 * Holds auth-mode constraints: the allowed modes and the required password strength, both written
 * to JSON as enum names, plus whether a second factor is required.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Portal.Auth;

namespace Portal.DataModel.Cerberus
{
    public class AuthModeConstraints : Constraints
    {
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<CerberusAuthModes> Allowed { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PasswordStrengthLevel RequiredPasswordStrength { get; set; }

        public bool RequiredSecondFactor { get; set; }
    }
}
