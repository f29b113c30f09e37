/*
 * Reads and writes billing account records as flat string dictionaries and passes news queries on
 * to a separate event client. Each call asks AccountsRequestFactory for a request and hands it to
 * one shared IClusterClientRequestSender with a strategy. Reads use Forking3 or Forking2, and
 * every write ends in the private PatchRequest overload, which sends with Sequential2. A
 * dictionary write checks the keys against the scope and loads the current account. It then either
 * builds patch content from that account and the updates, or creates the account when the load
 * returns 404. The event client is built the first time Events is read and is reused after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.BillingAccounts.Requests;
using Portal.DataModel.BillingAccounts.Responses;
using Vostok.Logging.Abstractions;

namespace Portal.BillingAccounts
{
    [Obsolete("Use new client: IBillingAccountClient")]
    public class AccountsClient : IAccountsClient
    {
        private readonly ClientSettings settings;
        private readonly ILog log;
        private readonly AccountsRequestFactory factory;
        private readonly IClusterClientRequestSender sender;

        /// <summary>
        /// Used only to build the event client inside Events.
        /// </summary>
        private readonly IClusterClientFactory eventsClusterClientFactory;
        /// <summary>
        /// Null until Events is first read; after that it holds the one client that every news call
        /// uses.
        /// </summary>
        private IBillingAccountsEventClient eventClient;

        internal AccountsClient([NotNull] ClientSettings settings, IClusterClientFactory accountsClusterClientFactory, IClusterClientFactory eventsClusterClientFactory, IClusterClientRequestSender requestSender = null)
        {
            this.eventsClusterClientFactory = eventsClusterClientFactory;

            log = settings.VostokLog;
            this.settings = settings;
            factory = new AccountsRequestFactory(settings.AuthProvider);
            // An injected sender replaces this whole default pipeline, so the accounts factory,
            // response handler and timeout then go unused. Without one, null
            // UnderlyingClientSettings passes a null setup through the ?. operator.
            sender = requestSender ?? new ClusterClientRequestSender(accountsClusterClientFactory, ServiceResponseHandlerFactory.HandlerFor(ServiceType.BillingAccounts), settings.DefaultTimeout, log, settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public Task<OperationResult> PingAsync(TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.PingRequest(sessionId);
            return sender.SendAsync(request, RequestStrategy.Forking3, log, timeout);
        }

        public async Task<OperationResult<Guid>> GetIdAsync(string scope, string value, TimeSpan? timeout = null, string sessionId = null)
        {
            if (string.IsNullOrEmpty(scope))
                throw new ArgumentException(nameof(scope));
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException(nameof(value));
            var request = factory.GetIdRequest(scope, value, sessionId);
            var response = await sender.SendAsync<GetIdResponse>(request, RequestStrategy.Forking3, log, timeout).ConfigureAwait(false);
            // A failed result still carries the status and errors from the response, with
            // default(Guid) as its value.
            return response.IsSuccessful() ? new OperationResult<Guid>(response, response.Response.Value) : new OperationResult<Guid>(response, default);
        }

        /// <summary>
        /// All the news overloads go through Events, so the first of them to run creates the event
        /// client.
        /// </summary>
        public Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync(
            BillingAccountsEventRequest newsRequest,
            TimeSpan? timeout = null,
            string sessionId = null)
            => Events.GetNewsAsync(newsRequest, timeout, null);

        public Task<OperationResult<EventsResponse<BillingAccountsDetailedEvent>>> GetDetailedNewsAsync(
            BillingAccountsEventRequest newsRequest,
            TimeSpan? timeout = null,
            string sessionId = null)
            => Events.GetDetailedNewsAsync(newsRequest, timeout, null);

        public Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync(Guid accountId, BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null, string sessionId = null)
            => Events.GetNewsAsync(accountId, newsRequest, timeout, null);

        [Obsolete("Use new method with BillingAccountsEvent")]
        public Task<OperationResult<NewsResponse>> GetNewsAsync([NotNull] NewsRequest newsRequest, TimeSpan? timeout = null, string sessionId = null)
            => Events.GetNewsAsync(newsRequest, timeout);

        [Obsolete("Use new method with BillingAccountsEvent")]
        public Task<OperationResult<NewsResponse>> GetNewsAsync([NotNull] NewsRequestBase newsRequest, TimeSpan? timeout = null, string sessionId = null)
            => Events.GetNewsAsync(newsRequest, timeout);

        public async Task<OperationResult<SearchResponse>> SearchAsync(SearchRequest searchRequest, TimeSpan? timeout = null, string sessionId = null)
        {
            if (searchRequest == null)
                throw new ArgumentNullException(nameof(searchRequest));
            var requestFromOldWay = factory.SearchRequest_V2_1(searchRequest, sessionId);
            // The reply is read as DeserializableSearchResponse and converted with
            // ToSearchResponse only on success. A failed result keeps the status and errors and
            // has no value.
            var response = await sender.SendAsync<DeserializableSearchResponse>(requestFromOldWay, RequestStrategy.Forking3, log, timeout).ConfigureAwait(false);
            return response.IsSuccessful() ? new OperationResult<SearchResponse>(response, response.Response.ToSearchResponse(log)) : new OperationResult<SearchResponse>(response);
        }

        public async Task<OperationResult<Dictionary<string, string>>> GetAccountAsync(Guid accountId, TimeSpan? timeout = null, string sessionId = null)
        {
            // WriteFieldsAsync also calls this to load the current state, and its 404 code decides
            // between create and patch.
            var requestFromOldWay = factory.GetAccountRequest_V2_1(accountId, sessionId);
            var response = await sender.SendAsync<AccountResponse>(requestFromOldWay, RequestStrategy.Forking3, log, timeout).ConfigureAwait(false);
            return response.IsSuccessful() ? new OperationResult<Dictionary<string, string>>(response, response.Response.ToDictionary(log)) : new OperationResult<Dictionary<string, string>>(response, null);
        }

        public async Task<OperationResult<Dictionary<string, string>[]>> GetAccountsAsync(Guid[] accountIds, TimeSpan? timeout = null, string sessionId = null)
        {
            var requestFromOldWay = factory.BatchGetRequest_V2_1(accountIds, sessionId);
            var response = await sender.SendAsync<AccountResponse[]>(requestFromOldWay, RequestStrategy.Forking2, log, timeout).ConfigureAwait(false);
            // Each AccountResponse becomes one dictionary, in reply order; on failure the value is
            // null.
            var result = response.IsSuccessful() ? response.Response.Select(props => props.ToDictionary(log)).ToArray() : null;
            return new OperationResult<Dictionary<string, string>[]>(response, result);
        }

        /// <summary>
        /// Soft delete written as a field write. The two deleted/ fields go through
        /// WriteFieldsAsync with scope "deleted", so they pass the same key check and get
        /// extend/editedby. If the account load returns 404, the path ends in CreateAsync, which
        /// stores these fields plus extend/createdby as a new record.
        /// </summary>
        public Task<OperationResult> DeleteAsync(Guid accountId, string deletedBy, TimeSpan? timeout = null, string sessionId = null)
        {
            var fields = new Dictionary<string, string>
            {
                {"deleted/flag", "true"},
                {"deleted/who", deletedBy}
            };
            return WriteFieldsAsync(new PatchRequestParameters(accountId, "deleted", deletedBy), fields, timeout, sessionId);
        }

        /// <summary>
        /// Read-modify-write. A key-check failure returns a 400 result without sending any request.
        /// Otherwise the account is fetched first, so an existing account costs two requests. A
        /// fetch failure other than 404 is returned as it is, without the typed value.
        /// </summary>
        public async Task<OperationResult> WriteFieldsAsync(PatchRequestParameters parameters, Dictionary<string, string> updates, TimeSpan? timeout = null, string sessionId = null)
        {
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));
            if (updates == null || !updates.Any())
                throw new ArgumentException(nameof(updates));
            // The keys are checked before extend/editedby is added, so that key is never checked
            // against the scope.
            var keysValidator = new ScopeValidator(updates.Keys.ToList(), parameters.Scope);
            if (!keysValidator.KeysAreValid)
                return CreateInvalidKeysError(keysValidator.ErrorMessage);

            var getAccountResponse = await GetAccountAsync(parameters.AccountId, timeout, sessionId).ConfigureAwait(false);
            if (!getAccountResponse.IsSuccessful())
                return getAccountResponse.ServiceResponseCode == 404 ? await CreateAsync(parameters, updates, timeout, sessionId).ConfigureAwait(false) : getAccountResponse.WithoutResponse;

            var account = getAccountResponse.Response;
            // The key is written into the caller's dictionary, so the caller sees it after the
            // call.
            updates["extend/editedby"] = parameters.WrittenBy;
            var patchContent = PatchBuilder.Build(account, updates);
            return await WriteFieldsAsync(new PatchRequest(parameters.AccountId, patchContent), timeout, sessionId).ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike the patching overload, this accepts an empty dictionary; only null is rejected.
        /// </summary>
        public async Task<OperationResult> CreateAsync(PatchRequestParameters parameters, Dictionary<string, string> fields, TimeSpan? timeout = null, string sessionId = null)
        {
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));
            if (fields == null)
                throw new ArgumentNullException(nameof(fields));
            var keysValidator = new ScopeValidator(fields.Keys.ToList(), parameters.Scope);
            if (!keysValidator.KeysAreValid)
                return CreateInvalidKeysError(keysValidator.ErrorMessage);
            // Added after the check, into the caller's dictionary, and it overwrites any
            // extend/createdby the caller supplied.
            fields["extend/createdby"] = parameters.WrittenBy;
            var patchContent = new PatchContent(fields);
            // Resolves to the public Guid overload with no skip-validation policies, so the write
            // goes out as PatchOrCreate like every other write here.
            return await WriteFieldsAsync(parameters.AccountId, patchContent, timeout, sessionId).ConfigureAwait(false);
        }

        /// <summary>
        /// skipValidationPolicies are carried into the PatchRequest; when none are given, params
        /// supplies an empty array.
        /// </summary>
        public Task<OperationResult> WriteFieldsAsync(Guid accountId, PatchContent body, TimeSpan? timeout = null, string sessionId = null, params PropsPolicyType[] skipValidationPolicies)
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));
            return WriteFieldsAsync(new PatchRequest(accountId, body, skipValidationPolicies), timeout, sessionId);
        }

        /// <summary>
        /// Shapes a local key-check failure like a service error: code 400, WrongRequestFormat, and
        /// the checker's message as the only entry.
        /// </summary>
        private static OperationResult CreateInvalidKeysError(string errorMessage)
        {
            return OperationResult.CreateServiceError(400, ErrorStatus.WrongRequestFormat, new List<string> { errorMessage });
        }

        /// <summary>
        /// Every write in this class leaves through here as a PatchOrCreate request sent with
        /// Sequential2.
        /// </summary>
        private Task<OperationResult> WriteFieldsAsync(PatchRequest patchRequest, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.PatchOrCreate(patchRequest, sessionId);
            return sender.SendAsync(request, RequestStrategy.Sequential2, log, timeout);
        }

        /// <summary>
        /// Created on first read from the same settings and the events cluster factory, then cached
        /// in eventClient.
        /// </summary>
        internal IBillingAccountsEventClient Events => eventClient ?? (eventClient = new BillingAccountsEventClient(settings, eventsClusterClientFactory));
    }
}
