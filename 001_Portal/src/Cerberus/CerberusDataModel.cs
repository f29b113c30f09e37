// Request types of the Cerberus clients that no part holds; written from the clients' calls.
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.DataModel.Cerberus;

namespace Portal.Common.Cerberus
{
    /// <summary>
    /// Reads the roles a principal holds in a service.
    /// </summary>
    public class GetPrincipalAssignmentsRequest
    {
        public string Service { get; set; }

        public Principal Principal { get; set; }
    }

    /// <summary>
    /// Grants and revokes roles of a principal in a service; service and principal go in the query.
    /// </summary>
    public class UpdatePrincipalAssignmentsRequest
    {
        [JsonIgnore]
        public string Service { get; set; }

        [JsonIgnore]
        public Principal Principal { get; set; }

        public List<string> GrantRoles { get; set; }

        public List<string> RevokeRoles { get; set; }
    }

    public class GetPrincipalsRequest
    {
        public string Service { get; set; }

        public List<PrincipalType> Types { get; set; }

        public int Skip { get; set; }

        public int Take { get; set; } = 100;
    }

    public class SearchPrincipalsRequest
    {
        public string Service { get; set; }

        public string Role { get; set; }

        public PrincipalType? Type { get; set; }

        public int Skip { get; set; }

        public int Take { get; set; } = 100;
    }

    public class SearchPrincipalByPermittedObjectsRequest
    {
        public string Service { get; set; }

        public List<PrincipalType> PrincipalTypes { get; set; }

        public List<string> Objects { get; set; }

        public int Skip { get; set; }

        public int Take { get; set; } = 100;
    }

    public class SearchPrincipalsWithJobPermissionRequest : SearchPrincipalsWithPermissionRequest
    {
        public string Job { get; set; }
    }

    public class SearchPrincipalsWithOperationPermissionRequest : SearchPrincipalsWithPermissionRequest
    {
        public string Operation { get; set; }
    }
}
