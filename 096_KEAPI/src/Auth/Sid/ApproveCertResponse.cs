/*
 * Result of the approve step. It is either a session id or an error code, built through the two
 * factory methods.
 */
namespace KE.API.Auth.Sid
{
    public struct ApproveCertResponse
    {
        public static ApproveCertResponse CreateSuccessful(string sessionId)
        {
            return new ApproveCertResponse(sessionId);
        }

        public static ApproveCertResponse CreateError(ApproveCertError error)
        {
            return new ApproveCertResponse(null, error);
        }

        /// <summary>
        /// Success depends only on the session id, so CreateSuccessful with a null or empty id
        /// still reads as unsuccessful, with the default error value.
        /// </summary>
        public bool IsSuccessful => !string.IsNullOrEmpty(SessionId);

        public string SessionId { get; private set; }

        public ApproveCertError ApproveCertError { get; private set; }

        private ApproveCertResponse(string sessionId)
            : this()
        {
            SessionId = sessionId;
        }

        private ApproveCertResponse(string sessionId, ApproveCertError approveCertError)
            : this()
        {
            SessionId = sessionId;
            ApproveCertError = approveCertError;
        }
    }
}
