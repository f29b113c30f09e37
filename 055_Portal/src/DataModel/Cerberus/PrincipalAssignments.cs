/*
 * Maps string keys to lists of strings, read and written through AssignmentsDictionaryConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.Cerberus.Utilities;

namespace Portal.DataModel.Cerberus
{
    public class PrincipalAssignments
    {
        [JsonConverter(typeof(AssignmentsDictionaryConverter))]
        public IDictionary<string, List<string>> Assignments { get; set; }
    }
}
