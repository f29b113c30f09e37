/*
 * Carries the API key and optional certificate thumbprint that the authentication module copies
 * into proxy headers.
 */
using System.Net;

namespace Portal.ClientEx.Enigma.Proxy
{
    public class EnigmaProxyCredentials : NetworkCredential, ICredentials
    {
        public EnigmaProxyCredentials(string apiKey)
            : this(apiKey, string.Empty)
        {
        }

        public EnigmaProxyCredentials(string apiKey, string thumbprint)
        {
            ApiKey = apiKey;
            Thumbprint = thumbprint;
        }

        internal string ApiKey { get; }

        internal string Thumbprint { get; }

        /// <summary>
        /// Returns itself for any URI and scheme, so the authentication module receives this object
        /// and can cast it back.
        /// </summary>
        NetworkCredential ICredentials.GetCredential(System.Uri uri, string authType)
        {
            return this;
        }
    }
}
