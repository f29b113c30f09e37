/*
 * Request that appends or removes allowed auth modes for a service area and can also set
 * password-strength and second-factor requirements. Its Type is always AuthMode, and the area is
 * passed to SetConstraintsRequest's constructor.
 */
using System.Collections.Generic;

using Portal.Auth;

using Newtonsoft.Json;
using Vostok.Json.Converters;

namespace Portal.DataModel.Cerberus
{
    public class SetAuthModeConstraintsRequest : SetConstraintsRequest
    {
        public SetAuthModeConstraintsRequest(ServiceArea area) : base(area)
        {
        }

        [JsonProperty(ItemConverterType = typeof(EnumConverter))]
        public List<CerberusAuthModes> AppendModes { get; set; }

        [JsonProperty(ItemConverterType = typeof(EnumConverter))]
        public List<CerberusAuthModes> RemoveModes { get; set; }

        /// <summary>
        /// The nullable type lets this requirement be left unset.
        /// </summary>
        [JsonConverter(typeof(EnumConverter))]
        public PasswordStrengthLevel? RequiredPasswordStrength { get; set; }

        public bool? RequiredSecondFactor { get; set; }

        protected internal override ConstraintType Type
        {
            get { return ConstraintType.AuthMode; }
        }
    }
}
