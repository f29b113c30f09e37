/*
 * Reads the billing accounts event feed. Each call builds a request through AccountsRequestFactory
 * and sends it through a ClusterClientRequestSender. The sender uses the events service handler
 * together with the timeout, log and cluster client options from the settings. The two obsolete
 * overloads convert their request into a BillingAccountsEventRequest and call the new feed. They
 * reduce the returned events to distinct account ids and the next offset.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Vostok.Logging.Abstractions;
using Portal.Common;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.ClientEx.Events;
using Portal.DataModel.BillingAccounts.Responses;

// ReSharper disable CheckNamespace

namespace Portal.BillingAccounts
{
    internal class BillingAccountsEventClient : IBillingAccountsEventClient
    {
        /// <summary>
        /// The request factory takes its authentication provider from the settings; the sender's
        /// response handler is the one chosen for ServiceType.Events.
        /// </summary>
        internal BillingAccountsEventClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factory = new AccountsRequestFactory(settings.AuthProvider);

            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Events),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync([NotNull] BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.EventsRequest(newsRequest);
            // Sent with RequestStrategy.Sequential1; a null timeout is passed on to the sender as
            // it is.
            return sender.SendAsync<EventsResponse<BillingAccountsEvent>>(request, RequestStrategy.Sequential1, log, timeout);
        }

        public Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync(Guid id, [NotNull] BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.EventsRequest(id, newsRequest);
            // Reads the events of one account from the "news/v1/billingaccounts/{id}" path.
            return sender.SendAsync<EventsResponse<BillingAccountsEvent>>(request, RequestStrategy.Sequential1, log, timeout);
        }

        public Task<OperationResult<EventsResponse<BillingAccountsDetailedEvent>>> GetDetailedNewsAsync(BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.DetailedEventsRequest(newsRequest);
            // Detailed events come from the "/extended" path and are deserialized as
            // BillingAccountsDetailedEvent.
            return sender.SendAsync<EventsResponse<BillingAccountsDetailedEvent>>(request, RequestStrategy.Sequential1, log, timeout);
        }

        [Obsolete("Use new version GetNewsAsync")]
        public Task<OperationResult<NewsResponse>> GetNewsAsync([NotNull] NewsRequest newsRequest, TimeSpan? timeout = null)
        {
            // MaxCount becomes Take; Scope, Offset and ReadFromEnd are copied across unchanged.
            var request = new BillingAccountsEventRequest
            {
                Scope = newsRequest.Scope,
                Offset = newsRequest.Offset,
                ReadFromEnd = newsRequest.ReadFromEnd,
                Take = newsRequest.MaxCount
            };

            return GetOldNewsFromNewApi(timeout, request);
        }

        [Obsolete("Use new version GetNewsAsync")]
        public Task<OperationResult<NewsResponse>> GetNewsAsync([NotNull] NewsRequestBase newsRequest, TimeSpan? timeout = null)
        {
            // The base request type has no Scope, so the new request gets none.
            var request = new BillingAccountsEventRequest
            {
                Offset = newsRequest.Offset,
                ReadFromEnd = newsRequest.ReadFromEnd,
                Take = newsRequest.MaxCount
            };

            return GetOldNewsFromNewApi(timeout, request);
        }

        private async Task<OperationResult<NewsResponse>> GetOldNewsFromNewApi(TimeSpan? timeout, BillingAccountsEventRequest request)
        {
            // Calls the new overload that reads the whole feed, passing no session id.
            var newResult = await GetNewsAsync(request, timeout).ConfigureAwait(false);

            // Only a Success status builds a NewsResponse, and an account that appears in several
            // events is listed once; for example, events for A, B, A give AccountIds [A, B].
            var newsResponse = newResult.Status == OperationStatus.Success
                ? new NewsResponse
                {
                    AccountIds = newResult.Response.Events.Select(x => x.AccountId).Distinct().ToArray(),
                    LastOffset = newResult.Response.NextOffset
                }
                : null;

            // The status comes from the new result without its response and is paired with the
            // converted response, or with null.
            return new OperationResult<NewsResponse>(newResult.WithoutResponse, newsResponse);
        }

        private readonly ILog log;
        private readonly AccountsRequestFactory factory;
        private readonly IClusterClientRequestSender sender;
    }
}
