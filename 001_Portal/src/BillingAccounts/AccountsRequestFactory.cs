/*
 * Builds the outgoing Request objects for the billing accounts service. Each method picks an HTTP
 * method and a path from AccountsPaths, appends ids, query parameters or a body, and then calls
 * Build. Every request except the event requests carries an optional session id through
 * CreateRequestBuilderWithSessionId. The event requests use the builder without one. The only
 * state is the builder factory, which is created from the authentication provider passed in.
 */
using System;
using System.Linq;
using Vostok.Clusterclient.Core.Model;
using Portal.Auth;
using Portal.Common;
using Portal.DataModel.BillingAccounts.Responses;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Events;
using SearchAccountRequest = Portal.BillingAccounts.SearchAccountRequest;
using SerializableWriteParameters = Portal.BillingAccounts.SerializableWriteParameters;

// ReSharper disable CheckNamespace

namespace Portal.BillingAccounts
{
    internal class AccountsRequestFactory
    {
        public AccountsRequestFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        public Request PingRequest(string sessionId = null)
        {
            // Produces GET "accounts/v3/ping".
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Get, $"{AccountsPaths.Ping}ping", sessionId).Build();
        }

        public Request GetAccountRequest(Guid accountId, string sessionId = null)
        {
            // The path is the v3 prefix followed directly by the account Guid, for example
            // "accounts/v3/" plus the id.
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Get, $"{AccountsPaths.GetAccount(AccountsPaths.Prefix_3_0)}{accountId}", sessionId).Build();
        }

        public Request GetAccountRequest_V2_1(Guid accountId, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Get, $"{AccountsPaths.GetAccount(AccountsPaths.Prefix_2_1)}{accountId}", sessionId).Build();
        }

        /// <summary>
        /// The v3 batch get puts every id into one comma-joined "ids" query parameter, for example
        /// ids=a,b,c, so the URL gets longer with each id.
        /// </summary>
        public Request BatchGetRequest(Guid[] accountIds, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Get, AccountsPaths.BatchGet(AccountsPaths.Prefix_3_0), sessionId)
                                                         .AppendToQuery("ids", string.Join(",", accountIds))
                                                         .Build();
        }

        public Request BatchGetRequest_V2_1(Guid[] accountIds, string sessionId = null)
        {
            // The v2.1 variant instead POSTs the id array as the body to "accounts/v2.1/groups".
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Post, AccountsPaths.BatchGet(AccountsPaths.Prefix_2_1), sessionId)
                                                         .SetBody(accountIds)
                                                         .Build();
        }

        public Request GetIdRequest(string scope, string value, string sessionId = null)
        {
            // The path is "accounts/v3/locks/" plus scope, a slash and value, concatenated exactly
            // as given.
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Get, AccountsPaths.GetId + scope + "/" + value, sessionId).Build();
        }

        public Request EventsRequest(BillingAccountsEventRequest request)
        {
            return InternalBuildEventRequest(request, AccountsPaths.Events);
        }

        public Request DetailedEventsRequest(BillingAccountsEventRequest request)
        {
            return InternalBuildEventRequest(request, AccountsPaths.DetailedEvents);
        }

        public Request EventsRequest(Guid accountId, BillingAccountsEventRequest request)
        {
            return InternalBuildEventRequest(request, AccountsPaths.EventsById(accountId));
        }

        public Request Patch(Guid id, PatchAccountRequest patchAccountRequest, string sessionId = null)
        {
            // The PATCH goes to the v3 prefix followed by the id and sends the patch request as
            // the body.
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Patch, AccountsPaths.Patch + id, sessionId)
                .SetBody(patchAccountRequest).Build();
        }

        public Request PatchOrCreate(PatchRequest request, string sessionId = null)
        {
            // POSTs to the v2.1 prefix plus the account id and wraps the body so that the
            // skip-validation policies are sent along with it.
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Post, $"{AccountsPaths.PatchOrCreate}{request.AccountId}", sessionId)
                .SetBody(new SerializableWriteParameters(request.Body) {SkipValidationPolicies = request.SkipValidationPolicies})
                .Build();
        }

        public Request CreateRequest(Account account, PropsPolicyType[] skipValidationPolicies, string sessionId = null)
        {
            // Create uses PUT on the v3 path with the account's own Id and sends only its
            // Requisites and the policies to skip.
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Put, $"{AccountsPaths.Create}{account.Id}", sessionId)
                .SetBody(new CreateRequest(account.Requisites, skipValidationPolicies))
                .Build();
        }

        public Request SearchRequest(SearchAccountRequest request, string sessionId = null)
        {
            // Both search variants call "{prefix}search"; the request's type picks the matching
            // SetSearchRequest overload.
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Get, AccountsPaths.Search(AccountsPaths.Prefix_3_0) + "search", sessionId)
                .SetSearchRequest(request)
                .Build();
        }

        public Request SearchRequest_V2_1(SearchRequest request, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Get, AccountsPaths.Search(AccountsPaths.Prefix_2_1) + "search", sessionId)
                .SetSearchRequest(request)
                .Build();
        }

        public Request Delete(Guid id, string sessionId = null)
        {
            // Delete and Restore share the v3 base path; Delete sends DELETE to it, while Restore
            // POSTs to "{id}/restore" below it.
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Delete, AccountsPaths.Delete + id, sessionId).Build();
        }

        public Request Restore(Guid id, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(RequestMethods.Post, AccountsPaths.Restore + id + "/restore", sessionId).Build();
        }

        /// <summary>
        /// Event requests go to the event paths without a session id, and SetEventsRequest fills in
        /// their query.
        /// </summary>
        private Request InternalBuildEventRequest(BillingAccountsEventRequest request, string path)
        {
            return builderFactory
                .CreateRequestBuilderWithoutSessionId(RequestMethods.Get, path)
                .SetEventsRequest(request)
                .Build();
        }

        private readonly RequestBuilderFactory builderFactory;
    }
}
