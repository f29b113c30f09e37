// Request and response types the Portal clients use that no part holds; written from the clients' calls.

namespace Portal.Common.Cerberus
{
    public class GetPrincipalAssignmentsRequest
    {
    }

    public class UpdatePrincipalAssignmentsRequest
    {
    }

    public class GetPrincipalsRequest
    {
    }

    public class SearchPrincipalsRequest
    {
    }

    public class SearchPrincipalByPermittedObjectsRequest
    {
    }

}
