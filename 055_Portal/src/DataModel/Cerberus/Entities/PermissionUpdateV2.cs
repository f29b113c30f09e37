/*
 * Change request with four name lists: operations and operation groups to allow and to deny.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    public class PermissionUpdateV2 : IPermissiosnUpdate
    {
        public List<string> AllowedOperations { get; set; }
        public List<string> AllowedOperationsGroups { get; set; }
        public List<string> DeniedOperations { get; set; }
        public List<string> DeniedOperationsGroups { get; set; }
    }
}
