/*
 * Reads ServicePermissions by populating a new instance from the JSON and then deriving the
 * obsolete AllowedJobs map from AllowedOperationsGroups. Writing is left to default serialization.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Portal.DataModel.Cerberus.Entities;

namespace Portal.DataModel.Cerberus.Utilities
{
    internal class ServicePermissionsConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var servicePermissions = new ServicePermissions();
            serializer.Populate(reader, servicePermissions);
            // Each JobOperations reuses its group's Operations list, so an edit to one shows in
            // the other; a null group map leaves AllowedJobs null.
            servicePermissions.AllowedJobs = servicePermissions.AllowedOperationsGroups?
                .ToDictionary(pair => pair.Key, pair => new JobOperations { Operations = pair.Value.Operations });

            return servicePermissions;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(PermittedObject).IsAssignableFrom(objectType);
        }
    }
}
