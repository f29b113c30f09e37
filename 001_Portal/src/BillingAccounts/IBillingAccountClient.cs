/*
 * Declares a typed account client that reads, batch-reads, searches, creates, patches, deletes and
 * restores Account objects, resolves an id from a scope and value, and reads event feeds. Results
 * come as OperationResult tasks; the account operations accept an optional session id, the three
 * news methods only a timeout.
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
    public interface IBillingAccountClient
    {
        Task<OperationResult> PingAsync(TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<Account>> GetAsync(Guid accountId, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<IList<Account>>> BatchGetAsync([NotNull] Guid[] accountIds, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<SearchAccountResponse>> SearchAsync([NotNull] SearchAccountRequest searchRequest, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// Here skipValidationPolicies is an ordinary optional array that defaults to null and
        /// comes before timeout, unlike the params array of IAccountsClient.WriteFieldsAsync, so it
        /// can be given by position without a timeout.
        /// </summary>
        Task<OperationResult> CreateAsync([NotNull] Account account, PropsPolicyType[] skipValidationPolicies = null, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// PatchAsync is overloaded on PatchAccountRequest versus PatchAccountContent; only the
        /// content form accepts validation policies to skip.
        /// </summary>
        Task<OperationResult> PatchAsync(Guid accountId, [NotNull] PatchAccountRequest patchRequest, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> PatchAsync(Guid accountId, [NotNull] PatchAccountContent patchContent, PropsPolicyType[] skipValidationPolicies = null, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteAsync(Guid accountId, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> RestoreAsync(Guid accountId, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<Guid>> GetIdAsync([NotNull] string scope, [NotNull] string value, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync( BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null);
        Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync(Guid accountId, BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null);
        Task<OperationResult<EventsResponse<BillingAccountsDetailedEvent>>> GetDetailedNewsAsync( BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null);
    }
}
