/*
 * The result of a TOTP authentication. On top of OperationResult's status, HTTP code, error status
 * and messages, it holds the session on success and credential-guard info taken from an error
 * body. Instances come only from the static factories, and each factory fixes the operation
 * status.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Portal.Auth;
using Portal.Common;

namespace Portal.ClientEx.Auth.Results
{
    [PublicAPI]
    public sealed class AuthByTotpResult : OperationResult
    {
        [CanBeNull] public SessionResponse Response { get; }

        [CanBeNull] public CredentialGuardInfo CredentialGuardInfo { get; }

        private AuthByTotpResult(
            OperationStatus status, int? serviceResponseCode,
            ErrorStatus? serviceErrorStatus, IList<string> serviceErrorMessages,
            CredentialGuardInfo credentialGuardInfo, SessionResponse response = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            Response = response;
            CredentialGuardInfo = credentialGuardInfo;
        }

        /// <summary>
        /// Success always records code 200 and leaves the error status, messages and guard info
        /// null.
        /// </summary>
        public static AuthByTotpResult CreateSuccessful(SessionResponse response)
            => new AuthByTotpResult(OperationStatus.Success, 200, null, null, null, response);

        /// <summary>
        /// The status is ServiceError whatever HTTP code is passed in; the guard info and the
        /// response may be null.
        /// </summary>
        public static AuthByTotpResult CreateError(SessionResponse response,
            int statusCode, ErrorStatus? errorStatus,
            IList<string> serviceErrorMessages,
            CredentialGuardInfo credentialGuardInfo)
            => new AuthByTotpResult(OperationStatus.ServiceError, statusCode, errorStatus, serviceErrorMessages,
                credentialGuardInfo, response);

        /// <summary>
        /// Leaves the error status, messages, guard info and response null; responseCode may also
        /// be null.
        /// </summary>
        public static AuthByTotpResult CreateError(OperationStatus status, int? responseCode = null)
            => new AuthByTotpResult(status, responseCode, null, null, null);

        /// <summary>
        /// Unlike the other CreateError, this one has no guard info or response to attach.
        /// </summary>
        public static AuthByTotpResult CreateServiceError(
            int responseCode,
            ErrorStatus errorStatus,
            IList<string> errorMessages)
            => new AuthByTotpResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null);
    }
}
