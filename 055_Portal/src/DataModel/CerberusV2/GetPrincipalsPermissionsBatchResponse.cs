/*
 * Response to the principals batch request, holding a list of principal permission entries.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    public class GetPrincipalsPermissionsBatchResponse
    {
        public List<PrincipalPermissions> Permissions { get; set; }
    }
}
