/*
 * Builds requests against the cerberus/v2.0/constraints/auth endpoint to get, set and clear auth
 * constraints. Each public method picks the HTTP verb and hands off to one private builder, which
 * fills the service and target query parameters.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Clusterclient.Core.Model;

namespace Portal.Cerberus
{
    internal class ConstraintRequestsFactoryV2
    {
        #region ctor

        private readonly RequestBuilderFactory builderFactory;

        public ConstraintRequestsFactoryV2(IAuthenticationProvider authProvider)
        {
            this.builderFactory = new RequestBuilderFactory(authProvider);
        }

        #endregion

        public Request GetAuthConstraints(GetAuthConstraintsRequest request, string sessionId)
        {
            // Only a ServiceTarget is supported. Any other target type, or a null target that
            // matches no pattern, throws ArgumentOutOfRangeException.
            switch (request.Target)
            {
                case ServiceTarget target:
                    return CreateServiceRequestBuilder("GET", request.Service, target, sessionId).Build();

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public Request SetAuthConstraints(SetAuthConstraintsRequest request, string sessionId)
        {
            switch (request.Target)
            {
                case ServiceTarget target:
                    // POST is the only verb here that carries a body, and the body is the whole
                    // set request.
                    return CreateServiceRequestBuilder("POST", request.Service, target, sessionId).SetBody(request).Build();

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public Request ClearAuthConstraints(ResetAuthConstraintsRequest request, string sessionId)
        {
            switch (request.Target)
            {
                case ServiceTarget target:
                    // Clearing uses DELETE with the same query as a read and no body.
                    return CreateServiceRequestBuilder("DELETE", request.Service, target, sessionId).Build();

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #region Private methods

        private RequestBuilder CreateServiceRequestBuilder(string httpVerb,
            string service,
            ServiceTarget target,
            string sessionId)
        {
            // The version and path are fixed here rather than taken from CerberusPaths, so all
            // three verbs share one URL and differ only by method.
            string segment = "cerberus/v2.0/constraints/auth";

            // The target parameter is the enum name of the target's Type, lowercased, and it is
            // appended after service.
            return builderFactory.CreateRequestBuilderWithSessionId(httpVerb, segment, sessionId)
                .AppendToQuery(CerberusPaths.ServiceParameterName, service)
                .AppendToQuery(CerberusPaths.TargetParameterName, target.Type.ToString().ToLowerInvariant());
        }

        #endregion
    }
}
