/*
 * Obsolete change request with allow and deny lists for operations and jobs; PermissionUpdateV2
 * has the same four lists under group naming.
 */
using System;
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    [Obsolete("Используйте PermissionUpdateV2. Jobs были переименованы в OperationsGroup")]
    public class PermissionUpdate
    {
        public List<string> AllowedOperations { get; set; }
        public List<string> AllowedJobs { get; set; }
        public List<string> DeniedOperations { get; set; }
        public List<string> DeniedJobs { get; set; }
    }
}
