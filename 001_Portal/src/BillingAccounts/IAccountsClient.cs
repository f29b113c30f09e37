/*
 * Declares the account-service operations that treat an account as a string-to-string field map:
 * resolving an id from a scope and value, reading one or several accounts, search, create, field
 * writes, delete, and several event-feed reads. Every member returns a task of OperationResult and
 * takes an optional timeout and session id, both null by default.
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
    public interface IAccountsClient
    {
        Task<OperationResult> PingAsync(TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<Guid>> GetIdAsync(string scope, string value, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// GetNewsAsync for a BillingAccountsEventRequest comes in two forms that differ only by
        /// the extra Guid accountId of the second form.
        /// </summary>
        Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync( BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<EventsResponse<BillingAccountsDetailedEvent>>> GetDetailedNewsAsync( BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<EventsResponse<BillingAccountsEvent>>> GetNewsAsync(Guid accountId, BillingAccountsEventRequest newsRequest, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// The NewsRequest and NewsRequestBase overloads both return NewsResponse and are marked
        /// NotNull; the compiler picks between them by the static type of the argument.
        /// </summary>
        Task<OperationResult<NewsResponse>> GetNewsAsync([NotNull] NewsRequest newsRequest, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<NewsResponse>> GetNewsAsync([NotNull] NewsRequestBase newsRequest, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<SearchResponse>> SearchAsync(SearchRequest searchRequest, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<Dictionary<string, string>>> GetAccountAsync(Guid accountId, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<Dictionary<string, string>[]>> GetAccountsAsync(Guid[] accountIds, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteAsync(Guid accountId, string deletedBy, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// Writes take the changed fields as a string-to-string map alongside
        /// PatchRequestParameters; CreateAsync takes its initial fields in the same shape.
        /// </summary>
        Task<OperationResult> WriteFieldsAsync(PatchRequestParameters parameters, Dictionary<string, string> updates, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> CreateAsync(PatchRequestParameters parameters, Dictionary<string, string> fields, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// skipValidationPolicies is a params array placed after the optional timeout and
        /// sessionId, so policies can only be passed by position once both are given, e.g.
        /// WriteFieldsAsync(id, body, null, null, policy); leaving it out yields an empty array.
        /// </summary>
        Task<OperationResult> WriteFieldsAsync(Guid accountId, PatchContent body, TimeSpan? timeout = null, string sessionId = null, params PropsPolicyType[] skipValidationPolicies);
    }
}
