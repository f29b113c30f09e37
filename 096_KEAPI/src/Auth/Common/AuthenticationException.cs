/*
 * Signals failed authentication. SessionIdProvider throws it when getting a session id fails; it
 * can carry an inner exception.
 */
using System;

namespace KE.API.Auth.Common
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message)
            : base(message)
        {
        }

        public AuthenticationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
