using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using KE.API.Auth.Authenticators;
using KE.API.Auth.Common;
using KE.API.Auth.Sid;
using KE.API.Auth.Token;
using KE.API.Auth.Tools;
using KE.API.Tools.Http;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Tools.Json;
using Tests.KonturKELiteApiClientV1;
using Xunit;

namespace Tests.KEAPI
{
    /// <summary>
    /// xUnit creates a new instance per test, so each test has its own loopback server, stopped in
    /// Dispose.
    /// </summary>
    public class AuthTests : IDisposable
    {
        private readonly LoopbackServer server = new LoopbackServer();
        /// <summary>
        /// One connector is shared by all providers in a test.
        /// </summary>
        private readonly HttpConnectorBase connector = new HttpConnectorBase(new AuthenticationExceptionDetector(), new EmptyAuthenticator());
        private readonly X509Certificate2 x509 = TestCertificate.Load();
        private readonly Certificate certificate;

        public AuthTests()
        {
            certificate = new Certificate(x509);
        }

        [Fact]
        public void AuthenticatesBySid()
        {
            // A fresh random key per run, so only a value really decrypted and echoed back can
            // pass.
            var key = Guid.NewGuid().ToByteArray();
            // Answers only when the body is the raw certificate and the query is exactly
            // ?free=false; anything else gets 403 with code 203.
            server.On("POST", "/auth/authenticate-by-cert", r =>
                r.Body.SequenceEqual(x509.RawData) && r.Url.Query == "?free=false"
                    ? LoopbackServer.Json("{\"EncryptedKey\": \"" + Convert.ToBase64String(Encrypt(key)) + "\", \"Link\": {\"Rel\": \"approve\", \"Href\": \"" + server.Url("auth/approve") + "\"}}")
                    : LoopbackServer.Json("{\"Code\": 203}", 403));
            // Approve succeeds only when the body equals the decrypted key, so the provider must
            // decrypt EncryptedKey and follow the returned Link.
            server.On("POST", "/auth/approve", r => r.Body.SequenceEqual(key)
                ? LoopbackServer.Json("{\"Sid\": \"sid-42\"}")
                : LoopbackServer.Json("{\"Code\": 305}", 403));

            // Endpoints sit under the auth base URI.
            var provider = new SessionIdProvider(new Uri(server.Url("auth")), new AuthV5Client(connector, new JsonSerializerWrapper()), new TestRsaCrypt(x509));

            Assert.Equal("sid-42", provider.GetSessionId(certificate));
        }

        [Fact]
        public void ARefusedCertificateEndsSidAuthenticationWithItsErrorCode()
        {
            // A 406 with code 202 must end authentication with an exception.
            server.On("POST", "/auth/authenticate-by-cert", r => LoopbackServer.Json("{\"Code\": 202, \"Message\": \"Сертификат отозван\"}", 406));

            var provider = new SessionIdProvider(new Uri(server.Url("auth")), new AuthV5Client(connector, new JsonSerializerWrapper()), new TestRsaCrypt(x509));

            var error = Assert.Throws<AuthenticationException>(() => provider.GetSessionId(certificate));
            // The code's name and the server's message must both reach the exception text.
            Assert.Contains("CertNotValid", error.Message);
            Assert.Contains("Сертификат отозван", error.Message);
        }

        [Fact]
        public void AuthenticatesByToken()
        {
            var token = Guid.NewGuid().ToByteArray();
            // An unknown certificate gets a normal response with Status error rather than an HTTP
            // error code.
            server.On("POST", "/token", r => r.Body.SequenceEqual(x509.RawData)
                ? LoopbackServer.Json("{\"Status\": \"ok\", \"Messages\": [], \"Token\": \"" + Convert.ToBase64String(Encrypt(token)) + "\"}")
                : LoopbackServer.Json("{\"Status\": \"error\", \"Messages\": [\"unknown certificate\"]}"));

            var provider = new TokenProvider(new Uri(server.Url("token")), connector, new TestRsaCrypt(x509), new TokenParser(new JsonSerializerWrapper()));

            // The provider returns the decrypted token bytes, not the Base64 text.
            Assert.Equal(token, provider.GetToken(certificate));
        }

        /// <summary>
        /// Encrypts with the certificate's public key and PKCS#1 v1.5 padding; TestRsaCrypt.Decrypt
        /// must use the same padding.
        /// </summary>
        private byte[] Encrypt(byte[] data)
        {
            using (var rsa = x509.GetRSAPublicKey())
                return rsa.Encrypt(data, RSAEncryptionPadding.Pkcs1);
        }

        public void Dispose() => server.Dispose();
    }

    /// <summary>Decrypts what the service encrypted with the test certificate's public key.</summary>
    internal class TestRsaCrypt : ICrypt
    {
        private readonly X509Certificate2 withPrivateKey;

        public TestRsaCrypt(X509Certificate2 withPrivateKey)
        {
            this.withPrivateKey = withPrivateKey;
        }

        /// <summary>
        /// Fails the call when the provider passes a certificate other than the one holding the
        /// private key.
        /// </summary>
        public byte[] Decrypt(byte[] data, Certificate certificate)
        {
            Assert.Equal(withPrivateKey.RawData, certificate.GetRawCertData());
            using (var rsa = withPrivateKey.GetRSAPrivateKey())
                return rsa.Decrypt(data, RSAEncryptionPadding.Pkcs1);
        }
    }

    internal static class TestCertificate
    {
        /// <summary>A self-signed RSA certificate with its key (PKCS#12, password "test"), made for these tests only.</summary>
        public static X509Certificate2 Load() => new X509Certificate2(Convert.FromBase64String(Pfx), "test", X509KeyStorageFlags.Exportable);

        private const string Pfx = "MIIJYQIBAzCCCScGCSqGSIb3DQEHAaCCCRgEggkUMIIJEDCCA8cGCSqGSIb3DQEHBqCCA7gwggO0AgEAMIIDrQYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMwDgQIBQrVMxw2rkACAggAgIIDgGoqXA+4cDK/mK/mTe0EjZVUfAHOE4oTTHpCxIG7AZ8GY08B1WGVYulMJ9oekZeBXO2Tq0R5veaTi9SDn2EZVOf2+LQgU0yW4f7jcg808GtZt8GpZiZTvZI3Y3dLJJp+XA5uGQbW7Tv6tv4weQrJouYzC3K4gFER/Cs1h/4KtpTElupHcuFtgbc+o0lJ4rPDGeZxn2U5ZA6TuOpq66zy8JV6QYPWNzoC+/Yk7lmfqOoiE/+8+NzKgIZFj6EHL0eb8h7a319LFunF/ng9rzyiR7jnqKcKqPN9xGIR7ev/NKPdwViGBNd6GdPQJwitQfOaEvp8ssXHRs6WKOiyNaW//IpZ7kamptNoLFQzcPInvrPNJIKfAGiAFdkmhW/kj/Qt8MVUu8WuoLrEuWIxa7xYrn183PkHjHs/KaLrSMu1x2JIYMglpXnaS4mUDsj3iPtNFGz49UHI870zPVVgAnD9K5g6NwYQ+5fSzE+DVqVSd5WNQyc4oCosBK6PFXlnhRsWLdZtPtoUBXXe2W0xtYEiXIEeuhbuTzijP4uRNfu7fuLJZrBQQpc/PIsxADEjm6Rn4VRVjCFs6DTDnh8PMmWT/Jdg1cBA+KYQWwNgMlaoYFaeuXsy4Jld44j031scegqV2CnhABbwX2VUNILbi2EXu8R6uhlprErmILNqSFQXdiRloyzrP0/VuI53g7Zwo9iCRu8VHzV8C/vEay3qtKJzteOPR8vhpuYqVI7J1+YuKGWPJ94H9Wnanyykq/V2Ku4rNIM+OnBx3fFqhkzi8Mxgc0krgcbLL3XUK7G5pt/4fCO+1aN6dNTKKeynZsuDKltGeC3jn+2TNWB9FAl82MDFLeBZg7lmf+g8iWFmFAJDdVydDg+kmAbkEkObxKJgJvqZEv32VVMmgTe0B/8Prs5XvrSfq+91mSkZ5AlHMJHCLs5QMAHGBWIiztP1wAkClzEkhIu0/t2MClSGJBxf0vn6Zjhoe9oFogx17k+ZstwhyWNa7RyprZAagV6ZG6TOUxC5m+C3OzfgDp4vHhl2pA9EVDg/X4tfb0q0l60FoqtGxIrUgWhJTuuPklIi9aNE0DZQ7W4zQ3aDa+w3Ek27W0K+eW156KKEWJpBaHvtdCfuzKYXc6ohRV0SDJAZseiLZkSzpkktvtPipTumTd4P9TxzpQlBywbmfGVR1fsDZqcN6HaOMIIFQQYJKoZIhvcNAQcBoIIFMgSCBS4wggUqMIIFJgYLKoZIhvcNAQwKAQKgggTuMIIE6jAcBgoqhkiG9w0BDAEDMA4ECA1iMzfNnp1RAgIIAASCBMhznyLHFQacU8IY9FwYzJ/icxsa/80JItbKM37Eb5pjKpQ9Ho7lVzWOhzT1GKBNO/g+Yf/UWEJeayWXX5xgeXxeM5N0VBE5u0iRV1sI5817EH3ZWPCCpsIR24E3Iu9bAgjsbX6Y3OcxePmIfVRwJL8I1qnq3pn2dt7b2amhzS+Mx1M+pCfmFJxWuruxucev9ecGMQp46xpmvjAPv+rp8LgQ4Nptk9tqGmoG5pN1KmmqKX13/oi2OT2//1pEuCj2TW0GF4+5ONknQBTc2OFMskm4hP730WY+pz95/eWxdYaSfhDGjsLY/WDZEaEpRxPtSMhSvQW5SHN1OYBCjd9wxcbTCW423XU7FwMcOux10WamQVelIBHjmKS12l0e4kNNd+ZBfeD3v4EvXEYfe3yxdnD0ezyw7X4T6x60n5viKjpT5A12h3n8NF2b+7QElV8NwmT5nYvyHCfpfSz5Y1OseYsxLVwQSfAjVoSim8/0A0dZJQwc8S3cCy8dn+BqBAk4e9WWJrnCvnLsu9gks9kmJ/py+jww4ng5xDp5mxCridS4UfSYp1xOijNy5QYUKYBvCB2HMBwy1zLkQNxxffMKTgmielgunpBSh/qYgoqY5zZN5dKao7c5ktWDXhg5NNg4NuMZ8UyUKesDtvHmHz17LmnnX/lZ+nqpND/YmiK47sgl+v+9Z9a49u31qOB2pVIU3vdAb2MR/+XzZOOm0zxE1mJjn3TbCw9Iff5QTMAPM5Qcg7kejyHvMSd4E3841GwQ30fz8pJsAgbwWUZ6vKHn0NM9GCT78PSraaIUKLRgrm0PNZ8+H49rX4ImPVrT4jr4jO1PBFoyf4+AsHcOJ9n7M3mWdc6slxpGa2SSnTBpsrqWc/pPzF002MA6T6r/xe0xhXJ6cBpyy+pTTIU9W+vPX9NQuKE/DZ5uxoTkXcS0wkP0FpyxWRJVaKgUpCMcSIjJ2yK5WabRPId5uIZ4oLdim+SJvUuMXUrgy85EsMow/msjxqxADvHdqgULQeIUb/yVfW2Cpv4+iZs/4PUY4M79wYlhuJNzohCsBq6elPC8yz6FvmOcIysEavoxmLf5kRItDnZ1uQnWY7aaUmMx9/679fq5VHFtV0F1VE7Wrfr7w4/AuoAPa3Wlz16sKQHpqAmazKAegFQT0WQe/9us0eFrlnyDSu0xrV3Ij3H+rGMmsebtwbWNoLQN2351wnnAc2iibWApZU8AHgGyaUEj+t/ruczSAdZxao7PhWcB2Nwf/UQ9ZN33qIlHf2oDTGAczOBsxavp8Qn/vDleLAnByjnp1b5aFfsgPErJqO9ZiCUvT6n/1PAKIvZ5OGOM7JRr0SuK/KJ+/+uFKkqJFPCyj8luevs1Im+Csr9QFkH8FLgkJFVpjRQ9TQCaX6wlP1Z2yBTDmXSz43TcCOksH0IyYWECiO/PNU5rj3I7+YbMLPz9Z4BPHDuPk6J6XvGTrnxBGGPqOSxbL9ySJ8X01Y9WkxnedQui45li3zC+5X/UncYj9ploL9u09HN702Wim3RF7qZ7sbQJMgLdSkUWFJffWuVJ3bohf7RPshhl1v8Kz/RbiHHu2/RF2JPfFwlYngxe1dVHV8jSCugpdj1FCxca7L7VYGdTmceY374nIWgxJTAjBgkqhkiG9w0BCRUxFgQURuH3wFg/OOANdhU3MF9Be1sMcHswMTAhMAkGBSsOAwIaBQAEFBc+cCVB2iTpOBKwJcjbSz3OJ2WIBAjSOF+ut9pgugICCAA=";
    }
}
