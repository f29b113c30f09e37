/*
 * Read-only converter that builds a PandoraResource from JSON. The expected shape is an outer
 * object holding a nested Id object, with its own Type and Id, plus optional AllowedOperations and
 * AllowedOperationsGroups arrays. Property names are matched case-insensitively.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Portal.DataModel.Common.Serialization.Json;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class ExternalTargetJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var obj = JObject.Load(reader);
            if (obj == null)
            {
                return null;
            }

            // With no outer Id there is no target, so the method returns null instead of throwing.
            if (!obj.TryGetValue("Id", StringComparison.OrdinalIgnoreCase, out var idToken))
            {
                return null;
            }

            // The outer Id value must itself be a JSON object; its Type picks the target kind.
            var objid = idToken.ToObject<JObject>();
            if (!objid.TryGetEnum("Type", out ExternalTargetType externalTargetType, true))
            {
                return null;
            }

            if (externalTargetType == ExternalTargetType.PandoraResource && objid.TryGetValue("Id", StringComparison.OrdinalIgnoreCase, out var objidToken))
            {
                // The inner Id must convert to a Guid, otherwise ToObject throws.
                var resourceId = objidToken.ToObject<Guid>();
                obj.TryGetValue("AllowedOperations", StringComparison.OrdinalIgnoreCase, out var allowedOperationsToken);
                obj.TryGetValue("AllowedOperationsGroups", StringComparison.OrdinalIgnoreCase, out var allowedOperationsGroupsToken);
                // Missing arrays stay null here, and the PandoraResource constructor turns them
                // into empty lists.
                var allowedOperations = allowedOperationsToken?.ToObject<List<string>>();
                var allowedOperationsGroups = allowedOperationsGroupsToken?.ToObject<List<string>>();

                return new PandoraResource(new PandoraResourceId(resourceId), allowedOperations, allowedOperationsGroups);
            }

            // Reached for other target types, and for a PandoraResource type with no inner Id.
            throw new ArgumentOutOfRangeException(nameof(externalTargetType));
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IExternalTargetId).IsAssignableFrom(objectType);
        }
    }
}
