/*
 * Builds the principal search and listing requests. Each method starts a builder with the session
 * id from a RequestBuilderFactory made with the injected authentication provider and adds the
 * required query parameters. Optional filters are added only when they carry a value. Principal
 * types are sent either as one lowercased enum name or as a list passed to AppendToQueryMany under
 * the principal-type key.
 */
using Portal.Common.Cerberus;
using Portal.DataModel.Cerberus;
using Portal.Common;
using Vostok.Clusterclient.Core.Model;
using Portal.ClientEx.Common.ClusterClient;

namespace Portal.Cerberus
{
    internal class PrincipalsRequestsFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public PrincipalsRequestsFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Request SearchPrincipalsWithRoles(SearchPrincipalsRequest request, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId("GET", "cerberus/v1.6/principals/search-with-roles", sessionId)
                .AppendToQuery("service", request.Service)
                .AppendToQuery("take", request.Take)
                .AppendToQuery("skip", request.Skip);
            if (!string.IsNullOrEmpty(request.Role))
                builder.AppendToQuery("role", request.Role);
            // The nullable type is sent as its enum member name, lowercased with the invariant
            // culture, so the result does not depend on the current culture.
            if (request.Type != null)
                builder.AppendToQuery("principal-type", request.Type.Value.ToString().ToLowerInvariant());
            return builder.Build();
        }

        public Request SearchPrincipalsWithPermissions(SearchPrincipalsWithPermissionRequest request, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId("GET", "cerberus/v1.6/principals/search-with-permissions", sessionId)
                .AppendToQuery("service", request.Service)
                .AppendToQuery("take", request.Take)
                .AppendToQuery("skip", request.Skip);
            if (!string.IsNullOrEmpty(request.Object))
                builder.AppendToQuery("object", request.Object);
            if (request.Type != null)
                builder.AppendToQuery("principal-type", request.Type.Value.ToString().ToLowerInvariant());
            // The runtime subtype adds one more required filter: job and operations-group requests
            // both fill the operations-group parameter, and an operation request fills operation.
            // A missing or empty value throws ArgumentNullException naming that property. A
            // request of none of these subtypes is built without either parameter.
            switch (request)
            {
                case SearchPrincipalsWithJobPermissionRequest job:
                    if (string.IsNullOrEmpty(job.Job))
                        throw new System.ArgumentNullException(nameof(job.Job));
                    builder.AppendToQuery("operations-group", job.Job);
                    break;
                case SearchPrincipalsWithOperationsGroupPermissionRequest operationsGroup:
                    if (string.IsNullOrEmpty(operationsGroup.OperationsGroup))
                        throw new System.ArgumentNullException(nameof(operationsGroup.OperationsGroup));
                    builder.AppendToQuery("operations-group", operationsGroup.OperationsGroup);
                    break;
                case SearchPrincipalsWithOperationPermissionRequest operation:
                    if (string.IsNullOrEmpty(operation.Operation))
                        throw new System.ArgumentNullException(nameof(operation.Operation));
                    builder.AppendToQuery("operation", operation.Operation);
                    break;
            }
            return builder.Build();
        }

        public Request SearchPrincipalByPermittedObjects(SearchPrincipalByPermittedObjectsRequest request, string sessionId)
        {
            var builder = builderFactory.CreateRequestBuilderWithSessionId("POST", "cerberus/v1.6/principals/search-with-permitted-objects", sessionId)
                .AppendToQuery("service", request.Service)
                .AppendToQuery("take", request.Take)
                .AppendToQuery("skip", request.Skip);
            // The null-conditional comparison is false for a null list as well as an empty one, so
            // neither case adds a principal-type parameter.
            if (request.PrincipalTypes?.Count > 0)
                builder.AppendToQueryMany("principal-type", request.PrincipalTypes);
            // The objects to match travel in the body of this POST, while paging stays in the
            // query.
            builder.SetBody(request.Objects);
            return builder.Build();
        }

        public Request SearchPrincipalsByQuery(SearchPrincipalsByQueryRequest request, string sessionId)
        {
            // Only the query text is required here. Service is added when non-empty, and types
            // only when the list has items.
            var builder = builderFactory.CreateRequestBuilderWithSessionId("GET", "cerberus/v1.6/principals", sessionId)
                .AppendToQuery("query", request.SearchQuery);
            if (!string.IsNullOrEmpty(request.Service))
                builder.AppendToQuery("service", request.Service);
            if (request.PrincipalTypes?.Count > 0)
                builder.AppendToQueryMany("principal-type", request.PrincipalTypes);
            return builder.Build();
        }

        public Request GetPrincipals(GetPrincipalsRequest request, string sessionId)
        {
            // Here the service is part of the path rather than a query parameter.
            var builder = builderFactory.CreateRequestBuilderWithSessionId("GET", CerberusPaths.PrincipalsInService(request.Service), sessionId)
                .AppendToQuery("take", request.Take)
                .AppendToQuery("skip", request.Skip);
            if (request.Types?.Count > 0)
                builder.AppendToQueryMany("principal-type", request.Types);
            return builder.Build();
        }
    }
}
