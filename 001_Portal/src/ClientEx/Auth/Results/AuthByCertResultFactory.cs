/*
 * Exposes AuthByCertResult's error constructors through IResultFactory via a shared Instance, so
 * generic handling can build failed results of this type; service errors made here carry no chain
 * status.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.ClientEx.Auth.Results
{
    internal class AuthByCertResultFactory : IResultFactory<AuthByCertResult>
    {
        public static AuthByCertResultFactory Instance = new AuthByCertResultFactory();

        public AuthByCertResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return AuthByCertResult.CreateError(status, responseCode);
        }

        public AuthByCertResult CreateServiceError(int responseCode, ErrorStatus errorStatus,
            IList<string> errorMessages)
        {
            return AuthByCertResult.CreateServiceError(responseCode, errorStatus, errorMessages);
        }
    }
}
