/*
 * Reads a target JSON object into either an object target or a roles target, chosen by its "Type"
 * property, with property names matched case-insensitively. A missing required part yields null
 * rather than an exception, but a Type value with no case in the switch throws
 * ArgumentOutOfRangeException.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Portal.DataModel.Cerberus.Utilities;
using Portal.DataModel.CerberusV2;
using Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget;
using Portal.DataModel.Common.Serialization.Converters;
using Portal.DataModel.Common.Serialization.Json;

namespace Portal.DataModel.CerberusV2_2.Converters
{
    internal class CerberusTargetJsonConverter : ReadonlyJsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(ICerberusTarget).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);
            if (jsonObject == null)
            {
                return null;
            }

            // When TryGetEnum fails for "Type", with case ignored, the result is null.
            if (!SerializationHelpers.TryGetEnum<CerberusTargetType>(jsonObject, "Type", out var cerberusTargetType, ignoreCase: true))
            {
                return null;
            }

            switch (cerberusTargetType)
            {
                case CerberusTargetType.Object:
                    return ReadObject(jsonObject);
                case CerberusTargetType.Role:
                    return ReadRole(jsonObject);
                default: 
                    throw new ArgumentOutOfRangeException(nameof(cerberusTargetType));
            }
        }

        private static CerberusTargetObject ReadObject(JObject jsonObject)
        {
            // Object is required, while AllowedOperations and AllowedOperationsGroups are optional
            // and stay null when absent.
            if (!TryGetEntityIgnoreCase(jsonObject, "Object", out CerberusV2.Object cerberusObject))
            {
                return null;
            }

            TryGetEntityIgnoreCase(jsonObject, "AllowedOperations", out System.Collections.Generic.List<string> allowedOperations);
            TryGetEntityIgnoreCase(jsonObject, "AllowedOperationsGroups", out System.Collections.Generic.List<string> allowedOperationsGroups);

            return new CerberusTargetObject(cerberusObject, allowedOperations, allowedOperationsGroups);
        }

        private static CerberusTargetRoles ReadRole(JObject jsonObject)
        {
            // Example: with Type naming Role, "roles": ["a","b"] gives a roles target holding a
            // and b, and without a Roles key the result is null.
            var found = TryGetEntityIgnoreCase(jsonObject, "Roles", out System.Collections.Generic.List<string> roles);
            return found ? new CerberusTargetRoles(roles) : null;
        }

        /// <summary>
        /// Finds the name regardless of case and converts the token with ToObject; value is the
        /// default when the key is absent, and conversion errors propagate.
        /// </summary>
        private static bool TryGetEntityIgnoreCase<T>(JObject jsonObject, string name, out T value)
        {
            var found = jsonObject.TryGetValue(name, StringComparison.OrdinalIgnoreCase, out var token);
            value = found ? token.ToObject<T>() : default(T);
            return found;
        }
    }
}
