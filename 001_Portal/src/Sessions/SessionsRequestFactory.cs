/*
 * Builds the Vostok Request objects that SessionsClient sends, without sending anything itself.
 * Each method picks an HTTP verb and a path under the sessions/ prefix, most of them versioned
 * v5.19, and either attaches the caller's session id through the builder or, for batch delete and
 * refresh, uses the builder without one. Query parameters, JSON Content-Type headers and
 * serialized bodies are added per endpoint. The authentication provider is shared with the builder
 * factory and is also read directly when a refresh request carries no Sid.
 */
using System;
using JetBrains.Annotations;
using Portal.Auth;
using Portal.Common;
using Portal.ClientEx.Common.ClusterClient;
using Portal.DataModel.Auth.Requests;
using Portal.Requisites;
using Request = Vostok.Clusterclient.Core.Model.Request;

namespace Portal.Sessions
{
    internal class SessionsRequestFactory
    {
        [NotNull] private readonly RequestBuilderFactory builderFactory;
        [NotNull] private readonly IAuthenticationProvider authProvider;

        public SessionsRequestFactory([NotNull] IAuthenticationProvider authProvider)
        {
            this.authProvider = authProvider;
            // The same provider backs every builder and also the Sid fallback in
            // RefreshSessionRequest.
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        /// <summary>
        /// Prepended to every path in this class; for example "sessions/" + "v5.19/sessions" gives
        /// sessions/v5.19/sessions.
        /// </summary>
        private const string SessionsPrefix = "sessions/";

        public Request GetSessionStateRequest(string sessionId)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(
                    "GET",
                    SessionsPrefix + "v5.19/sessions",
                    sessionId)
                .Build();
        }

        public Request GetSessionCountRequest(string sessionId, [NotNull] System.Collections.Generic.IList<string> excludeTypes)
        {
            // Each excluded session type is passed under the exclude-types query name through
            // AppendToQueryMany.
            return builderFactory.CreateRequestBuilderWithSessionId(
                    "GET",
                    SessionsPrefix + "v5.19/sessions/siblings-count",
                    sessionId)
                .AppendToQueryMany("exclude-types", excludeTypes)
                .Build();
        }

        public Request DeleteSessionRequest(string sessionId)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(
                    "DELETE",
                    SessionsPrefix + "v5.19/sessions",
                    sessionId)
                .Build();
        }

        public Request DeleteAllSessionsRequest(string sessionId, bool exceptMe, [NotNull] System.Collections.Generic.IList<string> excludeTypes)
        {
            // bool.ToString() gives "True" or "False", so ToLower turns exceptMe into the query
            // value true or false; a JSON Content-Type header is set even though no body is added.
            return builderFactory.CreateRequestBuilderWithSessionId(
                    "POST",
                    SessionsPrefix + "v5.19/sessions/delete-siblings",
                    sessionId)
                .AppendToQuery("exclude-me", exceptMe.ToString().ToLower())
                .AppendToQueryMany("exclude-types", excludeTypes)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .Build();
        }
        
        [NotNull]
        public Request DeleteAllSessionsRequest(Guid userId, [NotNull] string givenSessionId, [NotNull] System.Collections.Generic.IList<string> excludeTypes)
        {
            // The path comes from AuthPaths.DeleteAllSessionsByUser for the user's Guid, and
            // givenSessionId is attached as the session id of the request.
            return builderFactory.CreateRequestBuilderWithSessionId(
                    "DELETE",
                    SessionsPrefix + AuthPaths.DeleteAllSessionsByUser(userId),
                    givenSessionId)
                .AppendToQueryMany("exclude-types", excludeTypes)
                .Build();
        }

        public Request BatchDeleteSessionsRequest(BatchDeleteSessionsRequest request)
        {
            // Sent as DELETE with the whole request object as its body; what to delete travels in
            // that body, not in the path.
            return builderFactory.CreateRequestBuilderWithoutSessionId("DELETE", SessionsPrefix + "v5.19/sessions/delete-batch")
                .SetBody(request)
                .Build();
        }

        public Request RefreshSessionRequest(RefreshSessionRequest request)
        {
            // A null Sid falls back to the provider's current session id, and the value is sent as
            // the auth.sid query parameter together with refresh-token.
            var sid = request.Sid ?? authProvider.GetSessionId();

            return builderFactory.CreateRequestBuilderWithoutSessionId(
                    "POST",
                    SessionsPrefix + "v5.19/sessions/refresh")
                .AppendToQuery("auth.sid", sid)
                .AppendToQuery("refresh-token", request.RefreshToken)
                .AppendHeader("Content-Type", ContentTypeNames.Json)
                .Build();
        }

        public Request GetSessionWithRequisitesRequest(string sessionId)
        {
            return builderFactory.CreateRequestBuilderWithSessionId(
                    "GET",
                    SessionsPrefix + "v5.19/sessions/requisites",
                    sessionId)
                .Build();
        }

        public Request PatchSessionRequisitesRequest(string sessionId, PatchContent patchContent)
        {
            // Uses PATCH on the same path that GetSessionWithRequisitesRequest reads with GET,
            // with the patch content as the body.
            return builderFactory.CreateRequestBuilderWithSessionId(
                    "PATCH",
                    SessionsPrefix + "v5.19/sessions/requisites",
                    sessionId)
                .SetBody(patchContent)
                .Build();
        }
    }
}
