/*
 * Read-only Json.NET converter that populates an ObjectPermissionsCollection from JSON and then
 * mirrors AllowedOperationsGroups into AllowedJobs, so code that reads AllowedJobs sees the same
 * groups. Writing is disabled, and ReadJson builds an ObjectPermissionsCollection whatever
 * objectType or existingValue it receives.
 */
using System;
using System.Linq;

using Portal.DataModel.Cerberus.Entities;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Portal.DataModel.Cerberus.Utilities
{
    internal class ObjectPermissionsCollectionConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var o = new ObjectPermissionsCollection();

            serializer.Populate(reader, o);

            // AllowedJobs stays null when no operations groups were read. Otherwise each key maps
            // to a JobOperations holding that group's Operations.
            o.AllowedJobs = o.AllowedOperationsGroups?.ToDictionary(pair => pair.Key,
                                                 pair => new JobOperations() { Operations = pair.Value.Operations });

            return o;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(PermittedObject).IsAssignableFrom(objectType);
        }
    }
}
