/*
 * Describes auth-mode constraint data returned from checks. AuthObjectsConstraints pairs
 * per-object allowed operations with an AuthConstraintsViolations record and always reports its
 * Type as AuthMode, the value ObjectsConstraintsResponseConverter switches on when it reads
 * constraint lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Vostok.Json.Converters;
using Portal.Auth;
using Portal.DataModel.Cerberus.Utilities;

namespace Portal.DataModel.Cerberus
{
    public class AuthConstraintsViolations
    {
        /// <summary>
        /// The attribute targets the list's items, so each allowed mode goes through EnumConverter
        /// on its own.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(EnumConverter))]
        public List<CerberusAuthModes> Allowed { get; set; }

        [JsonConverter(typeof(EnumConverter))]
        public PasswordStrengthLevel? RequiredPasswordStrength { get; set; }

        public bool? RequiredSecondFactor { get; set; }
    }

    public class AuthObjectsConstraints : AuthModeConstraints, IObjectsConstraints
    {
        [JsonConverter(typeof(ObjectOperationsDictionaryConverter))]
        public IDictionary<string, ObjectOperations> Objects { get; set; }
        public AuthConstraintsViolations Violations { get; set; }
        public ConstraintType Type
        {
            get { return ConstraintType.AuthMode; }
        }
    }
}
