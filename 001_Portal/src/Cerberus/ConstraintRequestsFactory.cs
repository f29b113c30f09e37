/*
 * Builds v1.6 requests that read, replace or delete constraints for a service area. An area is
 * either a whole service or one role inside it.
 */
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Cerberus
{
    internal class ConstraintRequestsFactory
    {
        #region ctor

        private readonly RequestBuilderFactory builderFactory;

        public ConstraintRequestsFactory(IAuthenticationProvider authProvider)
        {
            this.builderFactory = new RequestBuilderFactory(authProvider);
        }

        #endregion

        #region Batch

        public Request GetAll(ServiceArea area, string sessionId)
        {
            // For a whole-service area the path is cerberus/v1.6/services/{service}/constraints;
            // otherwise roles/{role} is inserted before constraints.
            string path = CerberusPaths.AllConstraints(area);
            return builderFactory.CreateRequestBuilderWithSessionId("GET", path, sessionId)
                .Build();
        }

        public Request SetConstrains(SetConstraintsRequest request, string sessionId)
        {
            // The constraint type is lowercased and appended as a last segment, so the POST
            // targets one type and sends the request as the body.
            string path = CerberusPaths.Constraint(request.Area, request.Type);
            return builderFactory.CreateRequestBuilderWithSessionId("POST", path, sessionId)
                .SetBody(request)
                .Build();
        }

        #endregion

        #region Reset

        public Request ResetOne(ServiceArea area, ConstraintType type, string sessionId)
        {
            string path = CerberusPaths.Constraint(area, type);
            return builderFactory.CreateRequestBuilderWithSessionId("DELETE", path, sessionId).Build();
        }

        public Request ResetAll(ServiceArea area, string sessionId)
        {
            string path = CerberusPaths.AllConstraints(area);
            // DELETE on the area path with no type segment targets every constraint of the area,
            // while ResetOne adds the type segment.
            return builderFactory.CreateRequestBuilderWithSessionId("DELETE", path, sessionId).Build();
        }

        #endregion
    }
}
