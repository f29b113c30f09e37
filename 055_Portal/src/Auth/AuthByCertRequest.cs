/*
 * A request to sign in with raw certificate bytes. Both constructors throw on a null cert.
 * IgnoreUntrustedHeuristicError defaults to true, and RegisterIfNotExist starts as true but can be
 * changed later.
 */
using System;

namespace Portal.Auth
{
    public class AuthByCertRequest
    {
        public bool RegisterIfNotExist { get; set; } = true;

        public byte[] Cert { get; }
        public bool IsFree { get; }
        public string SessionId { get; }

        public bool IgnoreUntrustedHeuristicError { get; }
        public string PartialFactorToken { get; set; }

        public AuthByCertRequest(byte[] cert, bool isFree = false, bool ignoreUntrustedHeuristicError = true)
        {
            Cert = cert ?? throw new ArgumentNullException(nameof(cert));
            IsFree = isFree;
            IgnoreUntrustedHeuristicError = ignoreUntrustedHeuristicError;
        }

        /// <summary>
        /// This overload also requires a non-empty sessionId. It checks sessionId before cert, so
        /// when both are bad the ArgumentException for sessionId is the one raised.
        /// </summary>
        public AuthByCertRequest(byte[] cert, bool isFree, string sessionId, bool ignoreUntrustedHeuristicError = true)
        {
            if (string.IsNullOrEmpty(sessionId))
                throw new ArgumentException(nameof(sessionId));
            Cert = cert ?? throw new ArgumentNullException(nameof(cert));
            IsFree = isFree;
            SessionId = sessionId;
            IgnoreUntrustedHeuristicError = ignoreUntrustedHeuristicError;
        }
    }
}
