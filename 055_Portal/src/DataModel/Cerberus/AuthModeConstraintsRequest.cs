/*
 * Request shapes for reading, resetting and setting the auth-mode constraints of a service target.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Portal.DataModel.Cerberus
{
    public class GetAuthConstraintsRequest
    {
        public string Service { get; set; }

        public ConstraintTarget Target { get; set; }
    }

    public class ResetAuthConstraintsRequest
    {
        public string Service { get; set; }
        public ConstraintTarget Target { get; set; }
    }

    public class SetAuthConstraintsRequest
    {
        /// <summary>
        /// Service and Target are JsonIgnore'd, so the JSON body holds only the modes to append and
        /// remove and the two requirements, which are nullable so either can be left unset.
        /// </summary>
        [JsonIgnore]
        public string Service { get; set; }

        [JsonIgnore]
        public ConstraintTarget Target { get; set; }

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public System.Collections.Generic.List<CerberusAuthModes> AppendModes { get; set; }

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public System.Collections.Generic.List<CerberusAuthModes> RemoveModes { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public Portal.Auth.PasswordStrengthLevel? RequiredPasswordStrength { get; set; }
        public bool? RequiredSecondFactor { get; set; }
    }
}
