/*
 * Builds the Cerberus requests that read (GET) and replace (POST) the roles assigned to one
 * principal in a service. Both methods use one builder factory tied to the authentication
 * provider. They put the principal type into the path and the service into the query, and add the
 * principal id only when one is given.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.Common.Cerberus;
using Vostok.Clusterclient.Core.Model;

namespace Portal.CerberusV2
{
    internal class AssignmentsRequestsFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public AssignmentsRequestsFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Request GetPrincipalRoles(GetPrincipalAssignmentsRequest request, string sessionId)
        {
            RequestBuilder requestBuilder = builderFactory.CreateRequestBuilderWithSessionId("GET", CerberusPaths.Assignments.PrincipalRoles(request.Principal.Type), sessionId)
                .AppendToQuery(CerberusPaths.Parameters.Service, request.Service);
            
            // A null or empty id leaves principal-id out of the query, so the request names only
            // the service and the principal type.
            if (!string.IsNullOrEmpty(request.Principal.Id))
                requestBuilder.AppendToQuery(CerberusPaths.Parameters.PrincipalId, request.Principal.Id);

            return requestBuilder.Build();
        }

        public Request UpdatePrincipalRoles(UpdatePrincipalAssignmentsRequest request, string sessionId)
        {
            // The whole request object becomes the body, yet the service and principal id still go
            // in the query as well.
            RequestBuilder requestBuilder = builderFactory.CreateRequestBuilderWithSessionId("POST", CerberusPaths.Assignments.PrincipalRoles(request.Principal.Type), sessionId)
                .AppendToQuery(CerberusPaths.Parameters.Service, request.Service)
                .SetBody(request);

            if (!string.IsNullOrEmpty(request.Principal.Id))
                requestBuilder.AppendToQuery(CerberusPaths.Parameters.PrincipalId, request.Principal.Id);

            return requestBuilder.Build();
        }
    }
}
