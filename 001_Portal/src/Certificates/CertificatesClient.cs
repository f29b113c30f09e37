/*
 * Registers, updates, reads and searches certificates in the certificates service, and exposes the
 * related event feed. Requests built by a CertificatesRequestFactory go through one sender tied to
 * the certificates response handler. Events use a separate cluster client factory and a client
 * created on first use. Several methods reject an empty or whitespace thumbprint before anything
 * is sent, returning a completed BadRequest result. Extension methods at the end fetch the
 * raw_data field and turn it into X509Certificate2 objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Portal.ClientEx.Common.PortalClient;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Logging.Abstractions;

namespace Portal.Certificates
{
    public class CertificatesClient : ICertificatesClient
    {
        private readonly ICertificatesRequestsFactory factory;
        private readonly IClusterClientRequestSender clusterClientSender;
        private readonly ILog log;
        /// <summary>
        /// Kept only to build the events client on demand; the certificates sender uses the other
        /// factory passed to the constructor.
        /// </summary>
        private readonly IClusterClientFactory eventsClusterClientFactory;
        private readonly ClientSettings settings;
        /// <summary>
        /// Null until Events is first read, then reused for every later read.
        /// </summary>
        private ICertificatesEventsClient events;

        /// <summary>
        /// Prefixed to both local error messages below, giving each the form "ClientError:
        /// &lt;text&gt;".
        /// </summary>
        private static readonly string clientErrorPrefix = "ClientError:";
        /// <summary>
        /// Returned as the error messages wherever a thumbprint is rejected locally:
        /// RegisterAsync2, UpdateAsync and GetFieldsAsync.
        /// </summary>
        private static readonly List<string> badThumbprintErrorMessages = new List<string> { $"{clientErrorPrefix} Указан пустой или невалидный отпечаток сертификата" };
        /// <summary>
        /// Used only when a certificate object cannot be turned into a register request.
        /// </summary>
        private static readonly List<string> notValidCertificateErrorMessages = new List<string> { $"{clientErrorPrefix} Передан невалидный сертификат" };

        internal CertificatesClient(
            ClientSettings settings,
            IClusterClientFactory certificatesClusterClientFactory,
            IClusterClientFactory eventsClusterClientFactory)
        {
            // Settings is checked explicitly because every field below is read from it; the two
            // cluster client factories are not checked here.
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            log = settings.VostokLog;
            this.eventsClusterClientFactory = eventsClusterClientFactory;
            this.settings = settings;
            factory = new CertificatesRequestFactory(settings.AuthProvider);
            clusterClientSender = new ClusterClientRequestSender(
                certificatesClusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Certificates),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public ICertificatesEventsClient Events => events ?? (events = new CertificatesEventsClient(settings, eventsClusterClientFactory));

        public Task<OperationResult<Dictionary<string, string>>> RegisterAsync2(
            X509Certificate2 cert,
            TimeSpan? timeout = null,
            string sessionId = null)
        {
            // TryCreateRegisterRequest decides whether the certificate is usable. When it returns
            // false, a completed BadRequest (400) result with the invalid-certificate message
            // comes back and no request is sent.
            if (!RegisterRequestBuilder.TryCreateRegisterRequest(cert, out var request))
            {
                return Task.FromResult(
                    OperationResult<Dictionary<string, string>>.CreateServiceError(
                        (int)HttpStatusCode.BadRequest,
                        ErrorStatus.BadRequest,
                        notValidCertificateErrorMessages));
            }

            // A usable certificate then goes through the same thumbprint check and strategy choice
            // as a caller-built request.
            return RegisterAsync2(request, timeout, sessionId);
        }

        public Task<OperationResult<Dictionary<string, string>>> RegisterAsync2(
            RegisterRequest request,
            TimeSpan? timeout = null,
            string sessionId = null)
        {
            // Null, empty or whitespace thumbprints fail here with BadRequest, because the
            // thumbprint becomes the last segment of the request path.
            if (string.IsNullOrWhiteSpace(request.Thumbprint))
            {
                return Task.FromResult(
                    OperationResult<Dictionary<string, string>>.CreateServiceError(
                        (int)HttpStatusCode.BadRequest,
                        ErrorStatus.BadRequest,
                        badThumbprintErrorMessages));
            }

            // The strategy depends on requisites. A request with, say, two requisites is sent with
            // Sequential1. Null requisites (null?.Count > 0 is false) or an empty collection use
            // Forking3. The built request is the same in both branches.
            return request.Requisites?.Count > 0
                ? clusterClientSender.SendAsync<Dictionary<string, string>>(
                    factory.RegisterRequest(request, sessionId), RequestStrategy.Sequential1, log, timeout)
                : clusterClientSender.SendAsync<Dictionary<string, string>>(
                    factory.RegisterRequest(request, sessionId), RequestStrategy.Forking3, log, timeout);
        }

        /// <summary>
        /// Awaits the typed result and returns it as the untyped OperationResult, for callers who
        /// need only the outcome.
        /// </summary>
        public async Task<OperationResult> RegisterAsync(RegisterRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return await RegisterAsync2(request, timeout, sessionId).ConfigureAwait(false);
        }

        public async Task<OperationResult> RegisterAsync(X509Certificate2 cert, TimeSpan? timeout = null, string sessionId = null)
        {
            return await RegisterAsync2(cert, timeout, sessionId).ConfigureAwait(false);
        }

        public Task<OperationResult<BatchRegisterResponse>> BatchRegisterAsync(BatchRegisterRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return clusterClientSender.SendAsync<BatchRegisterResponse>(
                factory.BatchRegisterRequest(request, sessionId),
                RequestStrategy.Sequential1,
                log,
                timeout);
        }

        /// <summary>
        /// Same thumbprint guard as registration, but it produces the untyped OperationResult
        /// error.
        /// </summary>
        public Task<OperationResult> UpdateAsync(UpdateRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            if (string.IsNullOrWhiteSpace(request.Thumbprint))
            {
                return Task.FromResult(
                    OperationResult.CreateServiceError(
                        (int)HttpStatusCode.BadRequest,
                        ErrorStatus.BadRequest,
                        badThumbprintErrorMessages));
            }

            return clusterClientSender.SendAsync(
                factory.UpdateRequest(request, sessionId), RequestStrategy.Sequential1, log, timeout);
        }

        public Task<OperationResult<Dictionary<string, string>>> GetFieldsAsync(
            GetRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            if (string.IsNullOrWhiteSpace(request.Thumbprint))
            {
                return Task.FromResult(
                    OperationResult<Dictionary<string, string>>.CreateServiceError(
                        (int)HttpStatusCode.BadRequest,
                        ErrorStatus.BadRequest,
                        badThumbprintErrorMessages));
            }

            // Single reads go out with Forking3, while Update, Search and BatchRegister use
            // Sequential1.
            return clusterClientSender.SendAsync<Dictionary<string, string>>(
                factory.GetRequest(request, sessionId), RequestStrategy.Forking3, log, timeout);
        }

        public Task<OperationResult<SearchResponse>> SearchAsync(SearchRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return clusterClientSender.SendAsync<SearchResponse>(
                factory.SearchRequest(request, sessionId), RequestStrategy.Sequential1, log, timeout);
        }

        public Task<OperationResult<IList<Dictionary<string, string>>>> BatchGetFieldsAsync(
            BatchGetRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            // Unlike the single read, the batch read uses Forking2 and does no local check of the
            // thumbprint list.
            return clusterClientSender.SendAsync<IList<Dictionary<string, string>>>(
                factory.BatchGetRequest(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }
    }

    public static class ICertificatesClientExtensions
    {
        /// <summary>
        /// Asks only for the raw_data field and decodes it from Base64 into an X509Certificate2. On
        /// success, the code is ServiceResponseCode, or 200 when absent. On failure, the code falls
        /// back to 0 and the error status to its default, and the service messages are passed
        /// through. A successful response without raw_data makes the dictionary lookup throw
        /// KeyNotFoundException.
        /// </summary>
        public static async Task<OperationResult<X509Certificate2>> GetAsync(this ICertificatesClient client, string thumbprint)
        {
            var fields = new GetRequest
            {
                Fields = new List<string> { "raw_data" },
                Thumbprint = thumbprint
            };
            var response = await client.GetFieldsAsync(fields).ConfigureAwait(false);
            return response.IsSuccessful()
                ? OperationResult<X509Certificate2>.CreateSuccessful(response.ServiceResponseCode ?? 200,
                    new X509Certificate2(Convert.FromBase64String(response.Response["raw_data"])))
                : OperationResult<X509Certificate2>.CreateServiceError(response.ServiceResponseCode ?? 0, response.ServiceErrorStatus.GetValueOrDefault(), response.ServiceErrorMessages);
        }

        /// <summary>
        /// Builds one X509Certificate2 per returned dictionary, in the order of the response list,
        /// with the same Base64 decoding and status-code defaults as GetAsync. An empty list gives
        /// an empty array.
        /// </summary>
        public static async Task<OperationResult<X509Certificate2[]>> BatchGetAsync(this ICertificatesClient client, string[] thumbprints)
        {
            var fields = new BatchGetRequest
            {
                Fields = new List<string> { "raw_data" },
                Thumbprints = thumbprints
            };
            var response = await client.BatchGetFieldsAsync(fields).ConfigureAwait(false);
            return 
                response.IsSuccessful()
                ? OperationResult<X509Certificate2[]>.CreateSuccessful(response.ServiceResponseCode ?? 200,
                    response.Response.Select(d => new X509Certificate2(Convert.FromBase64String(d["raw_data"]))).ToArray())
                : OperationResult<X509Certificate2[]>.CreateServiceError(response.ServiceResponseCode ?? 0, response.ServiceErrorStatus.GetValueOrDefault(), response.ServiceErrorMessages);
        }
    }
}
