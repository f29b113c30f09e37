/*
 * Holds the allowed operations for each object. Its converter maps a JSON object such as {"doc":
 * ["read","write"]} to Objects["doc"].AllowedOperations = [read, write]. The internal subclass
 * also reads Constraints item by item through ObjectsConstraintsResponseConverter.
 */
using System.Collections.Generic;

using Portal.DataModel.Cerberus.Utilities;

using Newtonsoft.Json;

namespace Portal.DataModel.Cerberus
{
    public class CheckObjectsResponse
    {
        [JsonConverter(typeof(ObjectOperationsDictionaryConverter))]
        public IDictionary<string, ObjectOperations> Objects { get; set; }
    }

    internal class CheckObjectsResponseInternal : CheckObjectsResponse
    {
        [JsonProperty(ItemConverterType = typeof(ObjectsConstraintsResponseConverter))]
        public List<IObjectsConstraints> Constraints { get; set; }
    }

    public class ObjectOperations
    {
        public IList<string> AllowedOperations { get; set; }
    }
}
