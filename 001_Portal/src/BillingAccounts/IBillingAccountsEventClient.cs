/*
 * Declares reads of account event feeds: plain or detailed events for a
 * BillingAccountsEventRequest, optionally with a Guid, and NewsResponse pages for a NewsRequest or
 * NewsRequestBase argument.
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


namespace Portal.BillingAccounts
{
    public interface IBillingAccountsEventClient
    {
        Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync([NotNull] BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync(Guid id, [NotNull] BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<EventsResponse<BillingAccountsDetailedEvent>>> GetDetailedNewsAsync(BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// These two overloads take no session id, only a timeout; the compiler picks between them
        /// by the argument's static type.
        /// </summary>
        Task<OperationResult<NewsResponse>> GetNewsAsync([NotNull] NewsRequest newsRequest, TimeSpan? timeout = null);
        Task<OperationResult<NewsResponse>> GetNewsAsync([NotNull] NewsRequestBase newsRequest, TimeSpan? timeout = null);
    }
}
