/*
 * Result of the first authentication step. It holds either an approve request or an error code
 * with an optional message.
 */
namespace KE.API.Auth.Sid
{
    public struct AuthByCertResponse
    {
        public static AuthByCertResponse CreateSuccessful(ApproveRequestAuthV5 approveRequestAuthV5)
        {
            // The error field is set to UnknownError here, but IsSuccessful ignores it.
            return new AuthByCertResponse(approveRequestAuthV5, AuthByCertError.UnknownError, null);
        }

        public static AuthByCertResponse CreateError(AuthByCertError error, string message = "")
        {
            return new AuthByCertResponse(default(ApproveRequestAuthV5), error, message);
        }

        /// <summary>
        /// Success is decided only by whether the approve request carries an encrypted key.
        /// </summary>
        public bool IsSuccessful => ApproveRequest.EncryptedKey != null;

        public ApproveRequestAuthV5 ApproveRequest { get; private set; }

        public AuthByCertError AuthByCertError { get; private set; }

        public string AuthByCertErrorMessage { get; private set; }

        private AuthByCertResponse(ApproveRequestAuthV5 approveRequest, AuthByCertError authByCertError, string authByCertErrorMessage)
            : this()
        {
            ApproveRequest = approveRequest;
            AuthByCertError = authByCertError;
            AuthByCertErrorMessage = authByCertErrorMessage;
        }
    }
}
