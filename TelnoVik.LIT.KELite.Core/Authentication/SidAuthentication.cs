// TelnoVik.LIT.KELite.Core.Authentication: signing in to the reporting service with a certificate. Its sign-in service
// (the "auth" external service the KELite API names) hands out a session id for the certificate whose private key, in the
// user's certificate store, decrypts the key it sends (part 096's SessionIdProvider); requests then carry
// "Authorization: auth.sid <id>", and a refused session id is replaced by a new one.
using System;
using System.Collections.Concurrent;
using KE.API.Auth.Authenticators;
using KE.API.Auth.Common;
using KE.API.Auth.Sid;
using KE.API.Auth.Tools;
using Kontur.KELite.Api.Client.V1.ExternalServices;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.WebTransport.Http;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.Json;

namespace TelnoVik.LIT.KELite.Core.Authentication
{
    public interface IAuthenticatorFactory
    {
        /// <summary>The authenticator of the certificate at the server's sign-in service; one a server and certificate.</summary>
        IAuthenticator CreateFor(string serverName, Certificate certificate);
    }

    public class AuthenticatorFactory : IAuthenticatorFactory
    {
        private readonly IKELiteApiClientWithoutAuthenticationProvider clientProvider;
        private readonly IKELiteCoreSettingsProvider settingsProvider;
        private readonly ConcurrentDictionary<string, IAuthenticator> authenticators = new ConcurrentDictionary<string, IAuthenticator>();

        public AuthenticatorFactory(IKELiteApiClientWithoutAuthenticationProvider clientProvider, IKELiteCoreSettingsProvider settingsProvider)
        {
            this.clientProvider = clientProvider ?? throw new ArgumentNullException(nameof(clientProvider));
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        public IAuthenticator CreateFor(string serverName, Certificate certificate)
        {
            if (certificate == null) throw new ArgumentNullException(nameof(certificate));
            return authenticators.GetOrAdd(ServerUri.For(serverName, settingsProvider.Settings.Services) + "|" + certificate.GetThumbprint(), key =>
                {
                    var authUri = clientProvider.GetOrCreate(serverName).V1.ExternalServicesClient.GetUriFor(ExternalServiceName.Auth);
                    var connector = new HttpConnector(settingsProvider.Settings, new AuthenticationExceptionDetector(), new EmptyAuthenticator(), null, null);
                    return new SidAuthenticator(new SessionIdProvider(authUri, new AuthV5Client(connector, new JsonSerializerWrapper()), new Crypt()), certificate);
                });
        }
    }

    /// <summary>Gives the session id of the certificate, asking for a new one when the service refused the last.</summary>
    public class SidAuthenticator : IAuthenticator
    {
        private readonly ISessionIdProvider sessionIdProvider;
        private readonly Certificate certificate;
        private readonly object sync = new object();
        private string sessionId;

        public SidAuthenticator(ISessionIdProvider sessionIdProvider, Certificate certificate)
        {
            this.sessionIdProvider = sessionIdProvider ?? throw new ArgumentNullException(nameof(sessionIdProvider));
            this.certificate = certificate ?? throw new ArgumentNullException(nameof(certificate));
        }

        public bool SupportsPreAuthentication => true;

        public AuthorizationHeader[] Authenticate(bool invalidate)
        {
            lock (sync)
            {
                if (invalidate || sessionId == null)
                    sessionId = sessionIdProvider.GetSessionId(certificate);
                return new[] {new AuthorizationHeader("Authorization", AuthType.Sid.Scheme + " " + sessionId)};
            }
        }

        public AuthorizationHeader[] Authenticate(AuthorizationHeader[] currentAuthorizationHeaders, Exception exception) => Authenticate(true);
    }
}
