/*
 * Hands out one client per Portal service, creating each on first access and keeping it for later
 * calls. All clients share a ClientSettings that is built lazily, so choosing the authentication
 * provider waits until first use, after any subclass constructor has run; that choice may call the
 * abstract GetFactory. Subclasses decide through GetFactory how each service type is reached.
 * Scenarios is composed from the Requisites and Certificates clients, and the API key client gets
 * a caching wrapper when the settings ask for it.
 */
using System;
using Portal.ApiKeys;
using Portal.Auth;
using Portal.Authorizator;
using Portal.Addresses;
using Portal.BillingAccounts;
using Portal.Cerberus;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Fias;
using Portal.ClientEx.Heracles;
using Portal.ClientEx.Invites;
using Portal.ClientEx.Permissions;
using Portal.Requisites;
using Portal.Certificates;
using Portal.Enigma.Client;
using Vostok.Logging.Abstractions;

namespace Portal.Common
{
    public abstract class PortalClientCore : IPortalClient
    {
        /// <summary>
        /// Lazy so that ChooseAuthProvider runs on first use. In the default Lazy mode, an
        /// exception it throws, such as one for a missing credential, is cached and rethrown on
        /// every later access.
        /// </summary>
        private readonly Lazy<ClientSettings> settings;
        private IAccountsClient accountsClient;
        private IAddressesCilent addressesClient;
        private IAuthClient authClient;
        private IAuthorizatorClient authorizatorClient;
        private IBillingAccountClient billingAccountClient;
        private ICerberusClient cerberusClient;
        private ICertificatesClient certificatesClient;
        private IEnigmaClient enigmaClient;
        private IFiasClient fiasClient;
        private IHeraclesClient heraclesClient;
        private IInvitesClient invitesClient;
        private IMasterApiKeyClient masterApiKeyClient;
        private PermissionsClient permissionsClient;
        private IPredictorClient predictorClient;
        private IRequisitesClient requisitesClient;
        private IScenariosClient scenariosClient;

        internal PortalClientCore(
            PortalCredentials portalCredentials,
            ILog log,
            UnderlyingClientSettings underlyingClientSettings = null,
            TimeSpan? defaultTimeout = null)
        {
            // Credentials, log, underlying settings and timeout feed both the auth provider choice
            // and the ClientSettings itself.
            settings = new Lazy<ClientSettings>(() =>
                new ClientSettings(ChooseAuthProvider(portalCredentials, log, underlyingClientSettings, defaultTimeout),
                    log, underlyingClientSettings, defaultTimeout));
        }

        internal PortalClientCore(ClientSettings settings)
        {
            // Settings given directly skip ChooseAuthProvider, so their AuthProvider is used as
            // is.
            this.settings = new Lazy<ClientSettings>(() => settings);
        }

        /// <summary>
        /// Reading this forces the settings, and with them the auth provider choice, on first
        /// access.
        /// </summary>
        public IAuthenticationProvider AuthenticationProvider => Settings.AuthProvider;

        private ClientSettings Settings => settings.Value;

        public IAddressesCilent Addresses => addressesClient ?? (addressesClient = new AddressesClient(Settings,
                                                 GetFactory(ServiceType.Addresses, Settings.VostokLog)));

        public IFiasClient Fias => fiasClient ?? (fiasClient = new FiasClient(Settings,
                                       GetFactory(ServiceType.Fias, Settings.VostokLog)));

        /// <summary>
        /// Clients of this form get two factories: one for their own service and one for the Events
        /// service.
        /// </summary>
        public IRequisitesClient Requisites => requisitesClient ?? (requisitesClient = new RequisitesClient(Settings,
                                                    GetFactory(ServiceType.Requisites, Settings.VostokLog),
                                                    GetFactory(ServiceType.Events, Settings.VostokLog)));

        public ICertificatesClient Certificates => certificatesClient ?? (certificatesClient = new CertificatesClient(Settings,
                                                       GetFactory(ServiceType.Certificates, Settings.VostokLog),
                                                       GetFactory(ServiceType.Events, Settings.VostokLog))
        );

        /// <summary>
        /// Auth takes the Sessions service as its second factory instead of Events.
        /// </summary>
        public IAuthClient Auth => authClient ?? (authClient = new AuthClient(Settings,
                                       GetFactory(ServiceType.Auth, Settings.VostokLog),
                                       GetFactory(ServiceType.Sessions, Settings.VostokLog)));

        public IAuthorizatorClient Authorizator => authorizatorClient ?? (authorizatorClient = new AuthorizatorClient(Settings,
                                                       GetFactory(ServiceType.Authorizator, Settings.VostokLog),
                                                       GetFactory(ServiceType.Events, Settings.VostokLog)));

        /// <summary>
        /// Accounts and BillingAccount are distinct clients built from the same two service types.
        /// </summary>
        public IAccountsClient Accounts => accountsClient ??
                                           (accountsClient = new AccountsClient(Settings,
                                               GetFactory(ServiceType.BillingAccounts, Settings.VostokLog),
                                               GetFactory(ServiceType.Events, Settings.VostokLog)));

        public IBillingAccountClient BillingAccount =>
            billingAccountClient ?? (billingAccountClient = new BillingAccountClient(Settings,
                                         GetFactory(ServiceType.BillingAccounts, Settings.VostokLog),
                                         GetFactory(ServiceType.Events, Settings.VostokLog)));

        /// <summary>
        /// Reading Scenarios also creates and caches the Requisites and Certificates clients if
        /// they do not exist yet.
        /// </summary>
        public IScenariosClient Scenarios => scenariosClient ?? (scenariosClient = new ScenariosClient(Settings, Requisites, Certificates));

        public IPermissionsClient Permissions => permissionsClient ?? (permissionsClient = new PermissionsClient(Settings,
                                                     GetFactory(ServiceType.Permissions, Settings.VostokLog),
                                                     GetFactory(ServiceType.Events, Settings.VostokLog)));

        public IPredictorClient Predictor => predictorClient ?? (predictorClient = new PredictorClient(Settings,
                                                 GetFactory(ServiceType.Predictor, Settings.VostokLog)));

        public IMasterApiKeyClient ApiKeyClient
        {
            get
            {
                if (masterApiKeyClient == null)
                {
                    IMasterApiKeyClient client = new MasterApiKeyClient(Settings,
                        GetFactory(ServiceType.ApiKeyResolver, Settings.VostokLog));
                    // Read only once, when the client is first built, because the result is then
                    // cached; caching must be enabled in ClientSettings before the first access.
                    var cacheSettings = settings.Value.ApiKeyCacheSettings;
                    if (cacheSettings != null)
                        client = client.WithApiKeyClientCaching(cacheSettings);
                    masterApiKeyClient = client;
                }

                return masterApiKeyClient;
            }
        }

        public ICerberusClient Cerberus => cerberusClient ?? (cerberusClient = new CerberusClient(Settings,
                                               GetFactory(ServiceType.Cerberus, Settings.VostokLog)));

        public IEnigmaClient Enigma => enigmaClient ?? (enigmaClient = new EnigmaClient(Settings,
                                           GetFactory(ServiceType.Enigma, Settings.VostokLog)));

        public IInvitesClient Invites => invitesClient ?? (invitesClient = new InvitesClient(Settings,
                                              GetFactory(ServiceType.Invites, Settings.VostokLog)));

        public IHeraclesClient Heracles => heraclesClient ?? (heraclesClient = new HeraclesClient(Settings,
                                               GetFactory(ServiceType.Heracles, Settings.VostokLog)));

        /// <summary>
        /// Chooses API-key authentication unless both login and password are non-empty; in that
        /// case it builds a login-and-password provider with factories for the Auth and Sessions
        /// services. Example: login "a" with a null password falls back to the API key, and
        /// ApiKeyAuthenticationProvider then throws if that key is null or empty.
        /// </summary>
        private IAuthenticationProvider ChooseAuthProvider(PortalCredentials portalCredentials, ILog log,
            UnderlyingClientSettings underlyingClientSettings = null, TimeSpan? defaultTimeout = null)
        {
            if (portalCredentials == null)
                throw new ArgumentNullException(nameof(portalCredentials));
            if (string.IsNullOrEmpty(portalCredentials.Login) || string.IsNullOrEmpty(portalCredentials.Password))
                return new ApiKeyAuthenticationProvider(portalCredentials.ApiKey);

            var authClusterClientFactory = GetFactory(ServiceType.Auth, log);
            var sessionG6ClusterClientFactory = GetFactory(ServiceType.Sessions, log);
            return new LoginAndPasswordAuthenticationProvider(
                portalCredentials, log, authClusterClientFactory,
                sessionG6ClusterClientFactory, defaultTimeout, underlyingClientSettings);
        }


        /// <summary>
        /// Supplies the cluster client factory for a service type. It is called for each client
        /// above and, when login and password are used, during the auth provider choice.
        /// </summary>
        protected abstract IClusterClientFactory GetFactory(ServiceType type, ILog log);
    }
}
