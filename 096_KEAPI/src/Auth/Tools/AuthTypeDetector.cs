/*
 * Picks the authentication scheme a server asked for, by reading the WWW-Authenticate header of a
 * failed request's response.
 */
using System.Net;
using KE.API.Auth.Common;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace KE.API.Auth.Tools
{
    public class AuthTypeDetector : IAuthTypeDetector
    {
        public AuthType GetTypeFrom(WebException webException)
        {
            // A null exception, response or header collection, or a blank header, all yield
            // Unknown instead of throwing.
            if (webException == null)
                return AuthType.Unknown;

            if (webException.Response == null)
                return AuthType.Unknown;

            if (webException.Response.Headers == null)
                return AuthType.Unknown;

            string header = webException.Response.Headers[HttpResponseHeader.WwwAuthenticate];
            if (string.IsNullOrWhiteSpace(header))
                return AuthType.Unknown;

            // The token scheme is checked first, so a header naming both schemes yields Token.
            if (header.ContainsIgnoreCase(AuthType.Token.Scheme))
                return AuthType.Token;

            if (header.ContainsIgnoreCase(AuthType.Sid.Scheme))
                return AuthType.Sid;

            return AuthType.Unknown;
        }
    }
}
