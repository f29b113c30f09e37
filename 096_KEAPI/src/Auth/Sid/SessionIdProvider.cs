/*
 * Gets a session id for a certificate. It first asks the auth service to challenge the
 * certificate, then decrypts the returned key with crypt, then sends it to the approve link.
 * Whichever step fails becomes an AuthenticationException that names the step and its error code.
 */
using System;
using KE.API.Auth.Common;
using TelnoVik.LIT.Cryptography;

namespace KE.API.Auth.Sid
{
    public class SessionIdProvider : ISessionIdProvider
    {
        public SessionIdProvider(Uri authServiceUri, IAuthV5Client authV5Client, ICrypt crypt)
        {
            this.authServiceUri = authServiceUri ?? throw new ArgumentNullException(nameof(authServiceUri));
            this.authV5Client = authV5Client ?? throw new ArgumentNullException(nameof(authV5Client));
            this.crypt = crypt ?? throw new ArgumentNullException(nameof(crypt));
        }

        public string GetSessionId(Certificate certificate)
        {
            if (certificate == null)
                throw new ArgumentNullException(nameof(certificate));

            string errorMsg;

            // The certificate is sent in serialized form to the service root given at
            // construction.
            var authResult = authV5Client.AuthByCert(authServiceUri.ToString(), certificate.Serialize());
            if (authResult.IsSuccessful)
            {
                var request = authResult.ApproveRequest;
                byte[] encryptedKey = request.EncryptedKey;
                // Exceptions from decryption are not caught, so they propagate as they are, not as
                // AuthenticationException.
                var decryptedKey = crypt.Decrypt(encryptedKey, certificate);

                // The approve target is the link the service returned, not a URL built here.
                var approveCertResult = authV5Client.ApproveCert(request.Link.Href, decryptedKey);
                if (approveCertResult.IsSuccessful)
                {
                    return approveCertResult.SessionId;
                }

                errorMsg = $"ApproveCert: {GetAuthErrorMessage(approveCertResult.ApproveCertError)}";
            }
            else
            {
                errorMsg = $"AuthByCert: {GetAuthErrorMessage(authResult.AuthByCertError, authResult.AuthByCertErrorMessage)}";
            }

            // Example message part: error UnknownError with text x gives AuthByCert:
            // [UnknownError] x, wrapped in the Russian outer message.
            throw new AuthenticationException($"Не удается получить sessionID ({errorMsg})");
        }

        /// <summary>
        /// Puts the enum name in brackets and appends the message only when it is not blank.
        /// </summary>
        private string GetAuthErrorMessage(Enum errorCode, string errorMessage = null)
        {
            var consoleErrorCode = $"[{errorCode}]";
            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                return $"{consoleErrorCode} {errorMessage}";
            }

            return consoleErrorCode;
        }

        private readonly Uri authServiceUri;
        private readonly IAuthV5Client authV5Client;
        private readonly ICrypt crypt;
    }
}
