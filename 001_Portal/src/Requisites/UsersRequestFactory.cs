/*
 * Builds Vostok cluster client requests for the user endpoints. These cover create, read, search,
 * patch, append and remove, delete, permanent delete, restore, merge, merge check and batch read.
 * Each method only assembles and builds a request. Builders come from a RequestBuilderFactory made
 * from the constructor's authentication provider, and each method passes its optional session id
 * along. Most paths start from RequisitesPaths.User and, for actions, append a fixed sub-path.
 * Optional filters and flags go through the RequestBuilderExtensions helpers, which drop null
 * values.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.Requisites.Requests.Append;
using Portal.DataModel.Requisites.Requests.Remove;
using Portal.Requisites.Requests;
using ClusterClientRequestBuilderExtensions = Portal.Common.RequestBuilderExtensions;

namespace Portal.Requisites
{
    internal class UsersRequestFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public UsersRequestFactory(IAuthenticationProvider authenticationProvider)
        {
            builderFactory = new RequestBuilderFactory(authenticationProvider);
        }

        /// <summary>
        /// Uses PUT keyed by user.Id, and the body wraps only user.Requisites. Other members of
        /// User are not sent.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request CreateUserRequest(User user, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("PUT", RequisitesPaths.User(user.Id), sessionId)
                .SetBody(new { user.Requisites })
                .Build();
        }

        /// <summary>
        /// Both flags are optional. Each adds its query parameter (ignoredeleted, ignorealias) only
        /// when it has a value.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request GetUserRequest(Requests.GetUserRequest getUserRequest, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("GET", RequisitesPaths.User(getUserRequest.UserId), sessionId)
                .SetIgnoreDeletionFlag(getUserRequest.IgnoreDeletedFlag)
                .SetIgnoreAliasFlag(getUserRequest.IgnoreAliasHandling)
                .Build();
        }

        /// <summary>
        /// ignoreDeletedFlag is a separate argument from the search request and is appended after
        /// the search parameters. It is still added when searchRequest is null.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request SearchUsersRequest(SearchRequest searchRequest, bool? ignoreDeletedFlag, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("GET", "requisites/v1.6/users", sessionId)
                .SetSearchRequest(searchRequest)
                .SetIgnoreDeletionFlag(ignoreDeletedFlag)
                .Build();
        }

        /// <summary>
        /// Unlike the group patch, Content is passed to SetBody as is rather than wrapped in an
        /// anonymous object.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request PatchUserRequest(PatchUserRequest request, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("PATCH", RequisitesPaths.User(request.UserId), sessionId)
                .SetFilter(request.Filter)
                .SetBody(request.Content)
                .Build();
        }

        /// <summary>
        /// Sends POST to the user path plus "/append", with the optional filter in the query and
        /// AppendRequest as the body.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request AppendToUserRequest(AppendToUserRequest request, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("POST", RequisitesPaths.User(request.UserId) + "/append", sessionId)
                .SetFilter(request.Filter)
                .SetBody(request.AppendRequest)
                .Build();
        }

        /// <summary>
        /// Mirrors the append request, but uses the "/remove" sub-path and RemoveRequest as the
        /// body.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request RemoveFromUserRequest(RemoveFromUserRequest request, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("POST", RequisitesPaths.User(request.UserId) + "/remove", sessionId)
                .SetFilter(request.Filter)
                .SetBody(request.RemoveRequest)
                .Build();
        }

        /// <summary>
        /// A plain DELETE on the user path. DeleteUserPermanentlyRequest and RestoreUserRequest
        /// instead send POSTs to sub-paths of the same path.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request DeleteUserRequest(Guid userId, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("DELETE", RequisitesPaths.User(userId), sessionId)
                .Build();
        }

        /// <summary>
        /// Sends POST to "/deletePermanently" with no body, so the user id in the path is the only
        /// input.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request DeleteUserPermanentlyRequest(Guid userId, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("POST", RequisitesPaths.User(userId) + "/deletePermanently", sessionId)
                .Build();
        }

        /// <summary>
        /// Sends POST to "/restore" with no body.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request RestoreUserRequest(Guid userId, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("POST", RequisitesPaths.User(userId) + "/restore", sessionId)
                .Build();
        }

        /// <summary>
        /// The primary user id goes in the path, and the secondary id and both rule sets go in the
        /// body.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request MergeUsersRequest(MergeUsersRequest request, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("POST", RequisitesPaths.User(request.PrimaryUserId) + "/merge", sessionId)
                .SetBody(new { request.SecondaryUserId, request.UserRules, request.RepresentativeRules })
                .Build();
        }

        /// <summary>
        /// Builds the same body as MergeUsersRequest but posts it to "/merge/check". Any change to
        /// one body should be made to the other as well.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request CheckMergeUsersRequest(MergeUsersRequest request, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("POST", RequisitesPaths.User(request.PrimaryUserId) + "/merge/check", sessionId)
                .SetBody(new { request.SecondaryUserId, request.UserRules, request.RepresentativeRules })
                .Build();
        }

        /// <summary>
        /// Uses POST so the ids travel in the body. Filter, fields and both ignore flags go in the
        /// query and are each skipped when null or, for fields, empty.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request BatchGetUsersRequest(BatchGetCustomizableRequest request, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("POST", "requisites/v1.6/users/batch", sessionId)
                .SetFilter(request.Filter)
                .SetFields(request.Fields)
                .SetIgnoreDeletionFlag(request.IgnoreDeletedFlag)
                .SetIgnoreAliasFlag(request.IgnoreAliasHandling)
                .SetBody(new { request.Ids })
                .Build();
        }
    }
}
