/*
 * Read-only Json.NET converter for PermittedObject. It creates a new PermittedObject, populates it
 * from JSON, then copies each AllowedOperationsGroups entry into AllowedJobs as a JobOperations
 * with the same key and Operations. AllowedJobs stays null when no groups were read, existingValue
 * is ignored, and writing is disabled.
 */
using System;
using System.Linq;

using Portal.DataModel.Cerberus.Entities;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Portal.DataModel.Cerberus.Utilities
{
    internal class PermittedObjectConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var o = new PermittedObject();

            serializer.Populate(reader, o);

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
