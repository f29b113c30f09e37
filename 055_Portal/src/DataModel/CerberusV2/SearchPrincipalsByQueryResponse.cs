/*
 * Response carrying the principals the query matched, each with its rights.
 */
using System.Collections.Generic;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    public class SearchPrincipalsByQueryResponse
    {
        public List<PrincipalWithRights> FoundItems { get; set; }
    }
}
