/*
 * Passes RegisterByCertResult's error constructors through IResultFactory via a shared, stateless
 * Instance. Service errors made here carry no chain status and no response, unlike those the
 * response mapper builds from an error body.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.ClientEx.Auth.Results
{
    internal class RegisterByCertResultFactory : IResultFactory<RegisterByCertResult>
    {
        public static RegisterByCertResultFactory Instance = new RegisterByCertResultFactory();

        public RegisterByCertResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return RegisterByCertResult.CreateError(status, responseCode);
        }

        public RegisterByCertResult CreateServiceError(int responseCode, ErrorStatus errorStatus,
            IList<string> errorMessages)
        {
            return RegisterByCertResult.CreateServiceError(responseCode, errorStatus, errorMessages);
        }
    }
}
