/*
 * Closed set of authentication schemes. The private constructor means only these three instances
 * exist, so callers compare them by reference.
 */
namespace KE.API.Auth.Common
{
    public sealed class AuthType
    {
        public static readonly AuthType Unknown = new AuthType(string.Empty);
        /// <summary>
        /// Scheme strings are matched as substrings of the WWW-Authenticate header.
        /// </summary>
        public static readonly AuthType Token = new AuthType("oauth");
        public static readonly AuthType Sid = new AuthType("auth.sid");

        public string Scheme { get; }

        private AuthType(string scheme)
        {
            Scheme = scheme;
        }
    }
}
