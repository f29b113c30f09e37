/*
 * Fetches a token for a certificate. The serialized certificate is posted to the auth service URI,
 * the response is parsed into a base64 token string, and that string is decoded and then decrypted
 * with the same certificate.
 */
using System;
using KE.API.Tools.Http;
using TelnoVik.LIT.Cryptography;

namespace KE.API.Auth.Token
{
    public class TokenProvider : ITokenProvider
    {
        private readonly Uri authServiceUri;
        private readonly IHttpConnectorBase httpConnector;
        private readonly ITokenParser tokenParser;
        private readonly ICrypt crypt;

        public TokenProvider(Uri authServiceUri, IHttpConnectorBase httpConnector, ICrypt crypt, ITokenParser tokenParser)
        {
            this.authServiceUri = authServiceUri ?? throw new ArgumentNullException(nameof(authServiceUri));
            this.httpConnector = httpConnector ?? throw new ArgumentNullException(nameof(httpConnector));
            this.crypt = crypt ?? throw new ArgumentNullException(nameof(crypt));
            this.tokenParser = tokenParser ?? throw new ArgumentNullException(nameof(tokenParser));
        }

        public byte[] GetToken(Certificate certificate)
        {
            if (certificate == null)
                throw new ArgumentNullException(nameof(certificate));

            var postParams = certificate.Serialize();

            // The third argument is passed as null. The response Data goes straight to the parser,
            // which throws AuthenticationException on a non-ok status.
            var httpResult = httpConnector.Invoke(authServiceUri, postParams, null);
            var base64Token = tokenParser.Parse(httpResult.Data);
            // Invalid base64 from the server raises FormatException here rather than an
            // authentication error.
            var token = Convert.FromBase64String(base64Token);
            var decryptedToken = crypt.Decrypt(token, certificate);
            return decryptedToken;
        }
    }
}
