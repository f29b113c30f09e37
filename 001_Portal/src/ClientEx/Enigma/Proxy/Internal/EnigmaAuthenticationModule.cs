/*
 * Authentication module that handles EnigmaProxyCredentials. It adds the key and thumbprint as
 * request headers and returns an Authorization built from both values.
 */
using System.Net;

namespace Portal.ClientEx.Enigma.Proxy.Internal
{
    internal class EnigmaAuthenticationModule : IAuthenticationModule
    {
        public bool CanPreAuthenticate { get; }

        public Authorization Authenticate(string challenge, WebRequest request, ICredentials credentials)
        {
            if (credentials is EnigmaProxyCredentials enigma)
            {
                request.Headers.Add("Proxy-X-Kontur-Apikey", enigma.ApiKey);
                // An empty thumbprint, as set by the one-argument credentials constructor, leaves
                // this header out.
                if (!string.IsNullOrEmpty(enigma.Thumbprint))
                    request.Headers.Add("Proxy-CertificateThumbprint", enigma.Thumbprint);

                // Example: key k with an empty thumbprint gives the message "k;".
                var messageBytes = enigma.ApiKey + ";" + enigma.Thumbprint;

                return new Authorization(messageBytes);
            }

            // Other credential types get null, leaving them to other registered modules.
            return null;
        }

        public Authorization PreAuthenticate(WebRequest request, ICredentials credentials)
        {
            return null;
        }

        public string AuthenticationType { get; } = "EnigmaAuthentication";
    }
}
