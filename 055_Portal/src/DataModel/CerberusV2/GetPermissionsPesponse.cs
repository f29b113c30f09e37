/*
 * Response that wraps a list of permission entries, with no paging or totals.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    public class GetPermissionsPesponse
    {
        public List<Permission> Permissions { get; set; }
    }
}
