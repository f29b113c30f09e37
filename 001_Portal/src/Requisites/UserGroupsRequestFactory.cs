/*
 * Builds Vostok cluster client requests for the user-group endpoints. Every method ends with
 * Build, so it returns a ready request and sends nothing. Builders come from a
 * RequestBuilderFactory created from the constructor's authentication provider, and the optional
 * session id is handed to CreateRequestBuilderWithSessionId. Paths come either from
 * RequisitesPaths or from fixed v1.6 literals. Query parameters go through the
 * RequestBuilderExtensions helpers, which skip null values. The factory keeps no per-request
 * state, so one instance can build any number of requests.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.Requisites.Requests;
using ClusterClientRequestBuilderExtensions = Portal.Common.RequestBuilderExtensions;

namespace Portal.Requisites
{
    internal class UserGroupsRequestFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public UserGroupsRequestFactory(IAuthenticationProvider authenticationProvider)
        {
            builderFactory = new RequestBuilderFactory(authenticationProvider);
        }

        /// <summary>
        /// Sends paging, sorting, filter and field selection as query parameters on a GET. A null
        /// search request yields a GET with no parameters.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request SearchUserGroupsRequest(SearchRequest request, string sessionId = null)
        {
            return  builderFactory
                .CreateRequestBuilderWithSessionId("GET", "requisites/v1.6/users/groups", sessionId)
                .SetSearchRequest(request)
                .Build();
        }

        /// <summary>
        /// Uses PUT on the group's own path, keyed by request.GroupId. The body is an anonymous
        /// object whose only member is Requisites, so no other member of the request is sent.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request CreateGroupRequest(CreateGroupRequest request, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("PUT", RequisitesPaths.UsersGroup(request.GroupId), sessionId)
                .SetBody(new { request.Requisites })
                .Build();
        }

        /// <summary>
        /// Puts the filter in the query when it is present. The body wraps Content in an object
        /// with a single Content member instead of sending it bare.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request PatchGroupRequest(PatchGroupRequest request, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("PATCH", RequisitesPaths.UsersGroup(request.GroupId), sessionId)
                .SetFilter(request.Filter)
                .SetBody(new { request.Content })
                .Build();
        }

        /// <summary>
        /// Uses DELETE on the same path as create and patch, with no body or query parameters.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request DeleteGroupRequest(Guid groupId, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("DELETE", RequisitesPaths.UsersGroup(groupId), sessionId)
                .Build();
        }

        /// <summary>
        /// Membership is addressed by both the user id and the group id. This PUT adds the user to
        /// the group, and RemoveUserFromGroupRequest sends DELETE to the same path.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request PutUserInGroupRequest(Guid userId, Guid groupId, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("PUT", RequisitesPaths.GroupOfUser(userId, groupId), sessionId)
                .Build();
        }

        public global::Vostok.Clusterclient.Core.Model.Request RemoveUserFromGroupRequest(Guid userId, Guid groupId, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("DELETE", RequisitesPaths.GroupOfUser(userId, groupId), sessionId)
                .Build();
        }

        /// <summary>
        /// Adds the ignoredeleted parameter only when IgnoreDeletedFlag has a value; a null flag
        /// leaves it out.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request GetUsersInGroupRequest(Requests.GetUsersInGroupRequest getUsersInGroupRequest, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("GET", RequisitesPaths.UsersInGroup(getUsersInGroupRequest.GroupId), sessionId)
                .SetIgnoreDeletionFlag(getUsersInGroupRequest.IgnoreDeletedFlag)
                .Build();
        }

        /// <summary>
        /// Looks up groups from the user's side through RequisitesPaths.GroupsOfUser, with no query
        /// options.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request GetGroupsOfUserRequest(Guid userId, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("GET", RequisitesPaths.GroupsOfUser(userId), sessionId)
                .Build();
        }

        /// <summary>
        /// Uses RequisitesPaths.GroupOfUsers, not the UsersGroup path used by create, patch and
        /// delete.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request GetUserGroupRequest(Guid groupId, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("GET", RequisitesPaths.GroupOfUsers(groupId), sessionId)
                .Build();
        }

        /// <summary>
        /// Uses POST so the id list travels in the body as an object with an Ids member. Filter and
        /// fields still go in the query string.
        /// </summary>
        public global::Vostok.Clusterclient.Core.Model.Request BatchGetUserGroups(BatchGetRequest request, string sessionId = null)
        {
            return builderFactory
                .CreateRequestBuilderWithSessionId("POST", "requisites/v1.6/users/groups/batch", sessionId)
                .SetFilter(request.Filter)
                .SetFields(request.Fields)
                .SetBody(new { request.Ids })
                .Build();
        }
    }
}
