// TelnoVik.LIT.KELite.Core.Service.Transport: the clients of the reporting service for an account. The addresses of the
// docflows APIs are the external services its KELite API names ("dc-api-v1", "dc-api-v2"); every request is signed in with
// the account's certificate and carries the KE API's key.
using System;
using System.Net;
using KE.API;
using KE.API.ApiKeyProviders;
using KE.API.Auth.Tools;
using KE.API.ExternApiService;
using KE.API.ExternDocflowServiceV2;
using KE.API.FSPrinterV3;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Json;
using KE.API.Tools.Http.Xml;
using KE.API.TransportObjects;
using Kontur.KELite.Api.Client;
using Kontur.KELite.Api.Client.V1.ExternalServices;
using log4net;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Authentication;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.WebTransport.Http;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.Json;

namespace TelnoVik.LIT.KELite.Core.Service.Transport
{
    /// <summary>
    /// Builds one transport per account; each call makes a new HTTP connector and a new KELite API
    /// client, so nothing is shared between the transports it returns.
    /// </summary>
    public class KETransportFactory : IKETransportFactory
    {
        private readonly IKELiteApiClientFactory clientFactory;
        private readonly IAuthenticatorFactory authenticatorFactory;
        private readonly IKELiteCoreSettingsProvider settingsProvider;

        /// <summary>
        /// All three dependencies are required, so a null fails here with ArgumentNullException
        /// instead of on the first CreateFor.
        /// </summary>
        public KETransportFactory(IKELiteApiClientFactory clientFactory, IAuthenticatorFactory authenticatorFactory, IKELiteCoreSettingsProvider settingsProvider)
        {
            this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            this.authenticatorFactory = authenticatorFactory ?? throw new ArgumentNullException(nameof(authenticatorFactory));
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        public IKETransport CreateFor(IAccount account)
        {
            if (account == null) throw new ArgumentNullException(nameof(account));
            // The authenticator comes from the account's server name and certificate, so every
            // request on this connector signs in as that account; the null timeout makes
            // HttpConnector take the settings' Advanced.Timeout as it stands now.
            var connector = new HttpConnector(settingsProvider.Settings, new AuthenticationExceptionDetector(),
                                              authenticatorFactory.CreateFor(account.ServerName, account.Certificate), null, null);
            // Wrapping the client's creation makes an API or network error here surface as
            // KEWebServiceException.
            return new KETransport(account, KEWebService.Call(() => clientFactory.CreateFor(account)), connector);
        }
    }

    /// <summary>
    /// Each service is a Lazy built on its first use and then reused; the default Lazy mode also
    /// keeps a first failure, so a failed address lookup throws again on every later access through
    /// this transport.
    /// </summary>
    public class KETransport : IKETransport
    {
        private readonly IHttpConnectorBase connector;
        /// <summary>
        /// One key provider is shared by all four services.
        /// </summary>
        private readonly IApiKeyProvider apiKeyProvider = new ExternApiKeyProvider();
        private readonly Lazy<ExternDocflowsApiV2Service> docflowsApi;
        private readonly Lazy<IApiDocflowService<LetterDocflowDescription>> lettersApi;
        private readonly Lazy<IFSPrinterClientV3> printService;
        private readonly Lazy<IExternApiService> externApi;

        public KETransport(IAccount account, IKELiteApiClient keLiteApi, IHttpConnectorBase connector)
        {
            Account = account ?? throw new ArgumentNullException(nameof(account));
            KELiteApi = keLiteApi ?? throw new ArgumentNullException(nameof(keLiteApi));
            this.connector = connector ?? throw new ArgumentNullException(nameof(connector));
            // The DCApiV2 address is looked up only when DocflowsApi is first read, not when the
            // transport is built.
            docflowsApi = new Lazy<ExternDocflowsApiV2Service>(() =>
                new ExternDocflowsApiV2Service(apiKeyProvider, ServiceUri(ExternalServiceName.DCApiV2), connector, new CheckTaskResponseHeadersExtractor(), log));
            // Building LettersApi uses DocflowsApi's upload service, so its first use also builds
            // DocflowsApi.
            lettersApi = new Lazy<IApiDocflowService<LetterDocflowDescription>>(CreateLettersApi);
            // A task is read at the address of the service's own (the address ends with '/').
            printService = new Lazy<IFSPrinterClientV3>(() => new FSPrinterClientV3(apiKeyProvider, connector, new Uri(ServiceUri(ExternalServiceName.PrintService).ToString().TrimEnd('/') + "/"),
                                                                                 new FSPrinterJsonSerializerFactory().Create(), log));
            // The service description is read as XML from the DCApiV1 address; the
            // KEWebServiceException that ServiceUri may throw passes the outer Call unchanged, as
            // it is neither KELiteApiException nor WebException.
            externApi = new Lazy<IExternApiService>(() => KEWebService.Call(() =>
                new ExternApiService(apiKeyProvider, connector,
                                     new XmlServiceDescriptionRetriever(connector).Get<ExternApiServiceDescription>(ServiceUri(ExternalServiceName.DCApiV1)), log)));
        }

        public IAccount Account { get; }

        public IKELiteApiClient KELiteApi { get; }

        public IExternDocflowsApiV2Service DocflowsApi => docflowsApi.Value;

        public IApiDocflowService<LetterDocflowDescription> LettersApi => lettersApi.Value;

        public IFSPrinterClientV3 PrintService => printService.Value;

        public IExternApiService ExternApi => externApi.Value;

        /// <summary>
        /// Only a server account carries abonent and user ids; for any other account this throws
        /// InvalidOperationException, and the organization id is passed on as given.
        /// </summary>
        public AUO GetAuo(Guid organizationId)
        {
            var serverAccount = Account as IServerAccount ?? throw new InvalidOperationException($"Учетная запись {Account.Title} не получена с сервера");
            return new AUO(serverAccount.AbonentId, serverAccount.UserId, organizationId);
        }

        /// <summary>
        /// Only the crypto library's DecryptionException becomes this namespace's
        /// DecryptionException, with the original kept as inner exception; other errors propagate
        /// as they are.
        /// </summary>
        public byte[] Decrypt(byte[] encryptedContent)
        {
            try
            {
                return new Crypt().Decrypt(encryptedContent, Account.Certificate);
            }
            catch (Cryptography.DecryptionException exception)
            {
                throw new DecryptionException($"Не удалось расшифровать документ сертификатом учетной записи {Account.Title}", exception);
            }
        }

        /// <summary>The docflows API's service of the "letter" rel, its contents uploaded as those of the other kinds are.</summary>
        private IApiDocflowService<LetterDocflowDescription> CreateLettersApi()
        {
            // The same serializer reads the service descriptions and is handed to the docflow
            // service.
            var serializer = new JsonSerializerWrapper(ApiV2JsonSerializerSettingsProvider.Settings);
            var descriptions = new JsonServiceDescriptionRetriever(connector, serializer);
            // Discovery takes two reads: the root description at the DCApiV2 address gives
            // DocflowUri, whose own description is then read; both reads are wrapped in
            // KEWebService.Call.
            var apiV2 = KEWebService.Call(() => descriptions.Get<JsonServiceDescription>(
                                              new RootServiceDescription(descriptions.Get<JsonServiceDescription>(ServiceUri(ExternalServiceName.DCApiV2))).DocflowUri));
            // Documents and signatures are uploaded through the docflows API's upload service, and
            // the same two providers serve both the docflow builder and the transaction builder.
            var documents = new UploadedDocumentProvider(new ExternPackageDocumentUploader(docflowsApi.Value.UploadService));
            var signatures = new UploadedExternSignatureProvider(new ExternPackageSignatureUploader(docflowsApi.Value.UploadService));
            return new ApiDocflowService<LetterDocflowDescription>(apiKeyProvider, new DocflowServiceDescription(LetterRel, apiV2), connector,
                                                                   new DocflowBuilder(documents, signatures, log), new TransactionBuilder(documents, signatures, log), serializer, log);
        }

        /// <summary>
        /// Asks the KELite API on every call; the DCApiV2 address is fetched twice, once for
        /// DocflowsApi and once for LettersApi.
        /// </summary>
        private Uri ServiceUri(ExternalServiceName service) => KEWebService.Call(() => KELiteApi.V1.ExternalServicesClient.GetUriFor(service));

        private const string LetterRel = "letter";
        private static readonly ILog log = LogManager.GetLogger("Core");
    }

    /// <summary>
    /// Turns failures of web calls into KEWebServiceException so callers handle a single exception
    /// type with an optional status.
    /// </summary>
    internal static class KEWebService
    {
        /// <summary>Runs the call; an error of the web service becomes KEWebServiceException with the status it answered.</summary>
        public static T Call<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (KELiteApiException exception)
            {
                // The status the KELite API reported is carried over as it is.
                throw new KEWebServiceException(exception.Message, exception.StatusCode, exception);
            }
            catch (WebException exception)
            {
                // A WebException with no response, such as a timeout or an unreachable host, gives
                // a null status; an HTTP error answer gives its status code.
                throw new KEWebServiceException(exception.Message, (exception.Response as HttpWebResponse)?.StatusCode, exception);
            }
        }
    }
}
