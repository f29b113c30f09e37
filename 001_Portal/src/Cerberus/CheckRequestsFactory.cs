/*
 * Builds the three POST requests for the access, operations and objects checks. Each one sends its
 * request object as the body to a fixed cerberus/v1.6 path.
 */
using Portal.Common;
using Portal.DataModel.Cerberus;

namespace Portal.Cerberus
{
    internal class CheckRequestsFactory
    {

        #region ctor

        private readonly RequestBuilderFactory builderFactory;

        public CheckRequestsFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        #endregion

        #region Check

        public Vostok.Clusterclient.Core.Model.Request CheckAccess(CheckSubjectAccessRequest request)
        {
            // Unlike the other factories, these calls pass no session id argument to the builder
            // factory. The path is cerberus/v1.6/check-access.
            return builderFactory.CreateRequestBuilderWithSessionId("POST", CerberusPaths.CheckAccess)
                .SetBody(request)
                .Build();
        }

        public Vostok.Clusterclient.Core.Model.Request CheckOperations(CheckSubjectOperationsRequest request)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("POST", CerberusPaths.CheckOperations)
                .SetBody(request)
                .Build();
        }

        /// <summary>
        /// The path here is cerberus/v1.6/check-objects, and the body is the whole
        /// CheckSubjectObjectsRequest.
        /// </summary>
        public Vostok.Clusterclient.Core.Model.Request CheckObjects(CheckSubjectObjectsRequest request)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("POST", CerberusPaths.CheckObjects)
                .SetBody(request)
                .Build();
        }

        #endregion
    }
}
