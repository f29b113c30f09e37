/*
 * Builds get, set and clear requests for auth constraints on the cerberus/v2.2/constraints/auth
 * path. It differs from ConstraintRequestsFactoryV2 in that path and in the set request type,
 * which is the CerberusV2_1 model imported through the alias.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Clusterclient.Core.Model;
using SetAuthConstraintsRequest = Portal.DataModel.CerberusV2_1.SetAuthConstraintsRequest;

namespace Portal.Cerberus
{
    internal class ConstraintRequestsFactoryV2_1
    {
        #region ctor

        private readonly RequestBuilderFactory builderFactory;

        public ConstraintRequestsFactoryV2_1(IAuthenticationProvider authProvider)
        {
            this.builderFactory = new RequestBuilderFactory(authProvider);
        }

        #endregion

        public Request GetAuthConstraints(GetAuthConstraintsRequest request, string sessionId)
        {
            // Only ServiceTarget is handled; other targets and a null target fall to default and
            // throw.
            switch (request.Target)
            {
                case ServiceTarget target:
                    return CreateServiceRequestBuilder("GET", request.Service, target, sessionId).Build();

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The request here is the aliased CerberusV2_1 type, while get and clear still take the
        /// Portal.DataModel.Cerberus request types.
        /// </summary>
        public Request SetAuthConstraints(SetAuthConstraintsRequest request, string sessionId)
        {
            switch (request.Target)
            {
                case ServiceTarget target:
                    // The full set request becomes the POST body; get and clear send none.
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
            // The path is hard-coded, so each verb hits this one URL and only the HTTP method
            // tells the operations apart.
            string segment = "cerberus/v2.2/constraints/auth";

            // Service and the lowercased enum name of the target type are appended to the query in
            // that order.
            return builderFactory.CreateRequestBuilderWithSessionId(httpVerb, segment, sessionId)
                .AppendToQuery(CerberusPaths.ServiceParameterName, service)
                .AppendToQuery(CerberusPaths.TargetParameterName, target.Type.ToString().ToLowerInvariant());
        }

        #endregion
    }
}
