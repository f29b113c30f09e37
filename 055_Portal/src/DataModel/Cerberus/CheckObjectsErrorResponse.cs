/*
 * Adds a constraint list to the access-check error, and ObjectsConstraintsResponseConverter reads
 * each item, choosing its concrete type from the item's "type" field.
 */
using System.Collections.Generic;

using Portal.DataModel.Cerberus.Utilities;

using Newtonsoft.Json;

namespace Portal.DataModel.Cerberus
{
    internal class CheckObjectsErrorResponse : CheckAccessErrorResponse
    {
        [JsonProperty(ItemConverterType = typeof(ObjectsConstraintsResponseConverter))]
        public List<IObjectsConstraints> Constraints { get; set; }
    }
}
