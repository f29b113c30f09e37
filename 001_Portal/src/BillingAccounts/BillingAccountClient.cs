/*
 * Typed client for billing accounts that returns Account models instead of dictionaries. Each
 * method asks AccountsRequestFactory for a request and sends it through one
 * IClusterClientRequestSender, which produces the OperationResult. Single reads, search and id
 * lookup use Forking3. Batch get, create and patch use Forking2, and delete and restore use
 * Sequential2. News queries go to a BillingAccountsEventClient built in the constructor from the
 * events cluster factory.
 */
using System;
using System.Collections.Generic;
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
    public class BillingAccountClient : IBillingAccountClient
    {
        private readonly ILog log;
        private readonly AccountsRequestFactory factory;
        private readonly IClusterClientRequestSender sender;
        /// <summary>
        /// Created once in the constructor and used by every news call.
        /// </summary>
        private readonly IBillingAccountsEventClient eventClient;

        internal BillingAccountClient(
            [NotNull] ClientSettings settings,
            IClusterClientFactory accountsClusterClientFactory,
            IClusterClientFactory eventsClusterClientFactory,
            IClusterClientRequestSender requestSender = null)
        {
            log = settings.VostokLog;
            factory = new AccountsRequestFactory(settings.AuthProvider);
            eventClient = new BillingAccountsEventClient(settings, eventsClusterClientFactory);
            // An injected sender replaces this default, so the accounts factory, response handler
            // and timeout then go unused. A null UnderlyingClientSettings gives a null setup.
            sender = requestSender ?? new ClusterClientRequestSender(
                accountsClusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.BillingAccounts),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public Task<OperationResult> PingAsync(TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.PingRequest(sessionId);
            return sender.SendAsync(request, RequestStrategy.Forking3, log, timeout);
        }

        /// <summary>
        /// The sender maps the reply body straight to Account; nothing is done to it here.
        /// </summary>
        public Task<OperationResult<Account>> GetAsync(Guid accountId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.GetAccountRequest(accountId, sessionId);
            return sender.SendAsync<Account>(request, RequestStrategy.Forking3, log, timeout);
        }

        public async Task<OperationResult<IList<Account>>> BatchGetAsync([NotNull] Guid[] accountIds, TimeSpan? timeout = null, string sessionId = null)
        {
            // Checked before any request is built; an empty array is still sent to the service.
            if (accountIds == null)
                throw new ArgumentNullException(nameof(accountIds));
            var request = factory.BatchGetRequest(accountIds, sessionId);
            var response = await sender.SendAsync<BatchGetResponse>(request, RequestStrategy.Forking2, log, timeout).ConfigureAwait(false);
            // Unwraps the Items list from the batch reply; a failed result carries no value.
            return response.IsSuccessful() ? new OperationResult<IList<Account>>(response, response.Response.Items) : new OperationResult<IList<Account>>(response);
        }

        public Task<OperationResult<SearchAccountResponse>> SearchAsync([NotNull] SearchAccountRequest searchRequest, TimeSpan? timeout = null, string sessionId = null)
        {
            // The reply is deserialized directly to SearchAccountResponse by the sender.
            var request = factory.SearchRequest(searchRequest, sessionId);
            return sender.SendAsync<SearchAccountResponse>(request, RequestStrategy.Forking3, log, timeout);
        }


        public Task<OperationResult> CreateAsync([NotNull] Account account, PropsPolicyType[] skipValidationPolicies = null, TimeSpan? timeout = null, string sessionId = null)
        {
            // skipValidationPolicies may be null and is passed to the factory as it is.
            var request = factory.CreateRequest(account, skipValidationPolicies, sessionId);
            return sender.SendAsync(request, RequestStrategy.Forking2, log, timeout);
        }

        public Task<OperationResult> PatchAsync(Guid accountId, [NotNull] PatchAccountRequest patchRequest, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.Patch(accountId, patchRequest, sessionId);
            return sender.SendAsync(request, RequestStrategy.Forking2, log, timeout);
        }

        /// <summary>
        /// Wraps the content and policies in a PatchAccountRequest and reuses the request-based
        /// PatchAsync, so both overloads send the same request with Forking2.
        /// </summary>
        public Task<OperationResult> PatchAsync(Guid accountId, [NotNull] PatchAccountContent patchContent, PropsPolicyType[] skipValidationPolicies = null, TimeSpan? timeout = null, string sessionId = null)
        {
            return PatchAsync(accountId, new PatchAccountRequest(patchContent, skipValidationPolicies), timeout, sessionId);
        }

        public Task<OperationResult> DeleteAsync(Guid accountId, TimeSpan? timeout = null, string sessionId = null)
        {
            // Delete and restore are requests of their own here, not field writes, and are sent
            // with Sequential2.
            var request = factory.Delete(accountId, sessionId);
            return sender.SendAsync(request, RequestStrategy.Sequential2, log, timeout);
        }

        public Task<OperationResult> RestoreAsync(Guid accountId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.Restore(accountId, sessionId);
            return sender.SendAsync(request, RequestStrategy.Sequential2, log, timeout);
        }

        public async Task<OperationResult<Guid>> GetIdAsync([NotNull] string scope, [NotNull] string value, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.GetIdRequest(scope, value, sessionId);
            var response = await sender.SendAsync<GetIdResponse>(request, RequestStrategy.Forking3, log, timeout).ConfigureAwait(false);
            // On failure the value is default(Guid), so callers must check success before using
            // it.
            return response.IsSuccessful() ? new OperationResult<Guid>(response, response.Response.Value) : new OperationResult<Guid>(response, default);
        }

        /// <summary>
        /// The news methods take no sessionId and pass their arguments to the event client
        /// unchanged.
        /// </summary>
        public Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync(
            BillingAccountsEventRequest newsRequest,
            TimeSpan? timeout = null)
            => eventClient.GetNewsAsync(newsRequest, timeout);

        public Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync(Guid accountId, BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null)
            => eventClient.GetNewsAsync(accountId, newsRequest, timeout);

        public Task<OperationResult<EventsResponse<BillingAccountsDetailedEvent>>> GetDetailedNewsAsync(
            BillingAccountsEventRequest newsRequest,
            TimeSpan? timeout = null)
            => eventClient.GetDetailedNewsAsync(newsRequest, timeout);
    }
}
