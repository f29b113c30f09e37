/*
 * Passes AuthByTotpResult's error constructors through IResultFactory via a single read-only
 * Instance; it holds no state and adds no logic of its own.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.ClientEx.Auth.Results
{
    internal class AuthByTotpResultFactory : IResultFactory<AuthByTotpResult>
    {
        public static readonly AuthByTotpResultFactory Instance = new AuthByTotpResultFactory();
        public AuthByTotpResult CreateError(OperationStatus status, int? responseCode = null)
            => AuthByTotpResult.CreateError(status, responseCode);

        public AuthByTotpResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
            => AuthByTotpResult.CreateServiceError(responseCode, errorStatus, errorMessages);
    }
}
