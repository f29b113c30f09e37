/*
 * Builds Cluster Client requests for reading and changing a principal's role assignments. Both
 * methods target the principals/{type}/roles path, put the service in the query, and add the
 * principal id only when it is set.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.Common.Cerberus;

namespace Portal.Cerberus
{
    internal class AssignmentsRequestsFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public AssignmentsRequestsFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Vostok.Clusterclient.Core.Model.Request GetPrincipalRoles(GetPrincipalAssignmentsRequest request,
            string sessionId)
        {
            // The principal type is lowercased into the path, so PrincipalType.User yields
            // cerberus/v1.6/principals/user/roles.
            string segment = CerberusPaths.PrincipalRoles(request.Principal.Type);
            RequestBuilder builder = builderFactory.CreateRequestBuilderWithSessionId("GET", segment, sessionId)
                .AppendToQuery(CerberusPaths.ServiceParameterName, request.Service);

            // A null or empty id leaves principal-id out of the query.
            if (!string.IsNullOrEmpty(request.Principal.Id))
                builder.AppendToQuery(CerberusPaths.PrincipalIdParameterName, request.Principal.Id);

            return builder.Build();
        }

        public Vostok.Clusterclient.Core.Model.Request UpdatePrincipalRoles(UpdatePrincipalAssignmentsRequest request,
            string sessionId)
        {
            string segment = CerberusPaths.PrincipalRoles(request.Principal.Type);
            // Uses the same path as the read, but with POST and the whole request set as the body.
            RequestBuilder builder = builderFactory.CreateRequestBuilderWithSessionId("POST", segment, sessionId)
                .AppendToQuery(CerberusPaths.ServiceParameterName, request.Service)
                .SetBody(request);

            if (!string.IsNullOrEmpty(request.Principal.Id))
                builder.AppendToQuery(CerberusPaths.PrincipalIdParameterName, request.Principal.Id);

            return builder.Build();
        }
    }
}
