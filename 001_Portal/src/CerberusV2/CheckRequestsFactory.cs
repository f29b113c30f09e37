/*
 * Builds the POST requests for the Cerberus check endpoints, sending each request object as the
 * body with a null session id. The CheckObjects overloads pick the path by argument type: by name
 * goes to check/objects, and by hierarchy level goes to check/objects/all.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.CerberusV2;
using Vostok.Clusterclient.Core.Model;

namespace Portal.CerberusV2
{
    internal class CheckRequestsFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public CheckRequestsFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Request CheckRoles(CheckRolesRequest request) =>
            builderFactory.CreateRequestBuilderWithSessionId("POST", CerberusPaths.Check.Roles, null)
                .SetBody(request).Build();

        public Request CheckObjects(CheckObjectsByNameRequest request) =>
            builderFactory.CreateRequestBuilderWithSessionId("POST", CerberusPaths.Check.Objects, null)
                .SetBody(request).Build();

        public Request CheckObjects(CheckObjectsByHierarchyLevelRequest request) =>
            builderFactory.CreateRequestBuilderWithSessionId("POST", CerberusPaths.Check.ObjectsAll, null)
                .SetBody(request).Build();

        /// <summary>
        /// Sends the CerberusV2 model to the fixed v2.0 constraints path. CheckConstraintsV2_1
        /// below sends the CerberusV2_1 model to the constraints path under the current BasePath.
        /// </summary>
        public Request CheckConstraints(CheckConstraintsRequest request) =>
            builderFactory.CreateRequestBuilderWithSessionId("POST", CerberusPaths.Check.ConstraintsV2_0, null)
                .SetBody(request).Build();

        public Request CheckConstraintsV2_1(Portal.DataModel.CerberusV2_1.CheckConstraintsRequest request) =>
            builderFactory.CreateRequestBuilderWithSessionId("POST", CerberusPaths.Check.Constraints, null)
                .SetBody(request).Build();
    }
}
