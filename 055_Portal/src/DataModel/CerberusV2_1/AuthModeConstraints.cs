/*
 * Version 2.1 form of auth-mode constraints: allowed modes and required password strength as in
 * the older form, but the second factor is given as the list of auth modes that need it rather
 * than a single flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Portal.Auth;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2_1
{
    public class AuthModeConstraints : Constraints
    {
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<CerberusAuthModes> Allowed { get; set; }
        
        [JsonConverter(typeof(StringEnumConverter))]
        public PasswordStrengthLevel RequiredPasswordStrength { get; set; }
        
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<CerberusAuthModes> AuthModesWithSecondFactor { get; set; }
    }
}
