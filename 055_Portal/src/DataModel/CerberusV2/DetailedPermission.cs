/*
 * Lists, for one Object, the allowed operation names and the allowed groups with each group's
 * operations spelled out.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    public class DetailedPermission
    {
        public Object Object { get; set; }

        public List<string> AllowedOperations { get; set; }

        public List<OperationsGroupOperations> AllowedOperationsGroups { get; set; }
    }
}
