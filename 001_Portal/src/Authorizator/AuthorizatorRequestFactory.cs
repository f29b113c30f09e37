/*
 * Maps each authorizator operation to an HTTP method, a path from AuthorizatorPaths and optional
 * query parameters or body, then builds the Request. Every builder is created with the caller's
 * session id through one RequestBuilderFactory made from the auth provider. Optional parameters
 * are added only when they differ from a default, so a default value reaches the server as an
 * absent parameter. Methods take objectId before subjectId or containerId, which is the order the
 * path methods expect.
 */
using Portal.Common;
using Portal.DataModel.Authorizator;
using Vostok.Clusterclient.Core.Model;
using Portal.ClientEx.Common.ClusterClient;

namespace Portal.Authorizator
{
    internal class AuthorizatorRequestFactory
    {
        private readonly RequestBuilderFactory builderFactory;

        public AuthorizatorRequestFactory(IAuthenticationProvider authProvider)
        {
            builderFactory = new RequestBuilderFactory(authProvider);
        }

        /// <summary>
        /// A null container leaves the query empty; otherwise the container's ToString value is
        /// appended as container={c} to the PUT on the object path.
        /// </summary>
        public Request BuildCreateObjectRequest(Identifier objectId, Identifier container, string sessionId = null)
        {
            var requestBuilder = builderFactory.CreateRequestBuilderWithSessionId("PUT", AuthorizatorPaths.Object(objectId), sessionId);
            if (container != null)
                requestBuilder.AppendToQuery("container", container.ToString());
            return requestBuilder.Build();
        }
        
        public Request BuildDeleteObjectRequest(Identifier objectId, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("DELETE", AuthorizatorPaths.Object(objectId), sessionId).Build();
        }

        /// <summary>
        /// Migration is a POST with no body; both ids travel in the path.
        /// </summary>
        public Request BuildMigrateObjectRequest(Identifier objectId, Identifier newObjectId, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("POST", AuthorizatorPaths.Migration(objectId, newObjectId), sessionId).Build();
        }
        
        public Request BuildGetContainersRequest(Identifier objectId, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("GET", AuthorizatorPaths.Bindings(objectId), sessionId).Build();
        }

        public Request BuildBindRequest(Identifier objectId, Identifier containerId, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("PUT", AuthorizatorPaths.Binding(objectId, containerId), sessionId).Build();
        }

        public Request BuildUnbindRequest(Identifier objectId, Identifier containerId, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("DELETE", AuthorizatorPaths.Binding(objectId, containerId), sessionId).Build();
        }    
        
        public Request BuildGetPermissionsRequest(Identifier objectId, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("GET", AuthorizatorPaths.Permissions(objectId), sessionId).Build();
        }
        
        public Request BuildGetPermissionsForSubjectRequest(Identifier subjectId, Identifier objectId, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("GET", AuthorizatorPaths.Permission(objectId, subjectId), sessionId).Build();
        }
        
        /// <summary>
        /// The id array becomes the body of a POST to the shared permissions path, so no object id
        /// appears in the URL.
        /// </summary>
        public Request BuildBatchGetPermissionsRequest(Identifier[] objectIds, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("POST", AuthorizatorPaths.Permissions(), sessionId)
                .SetBody(objectIds)
                .Build();
        }

        public Request BuildDeletePermissionRequest(Identifier objectId, Identifier subjectId, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("DELETE", AuthorizatorPaths.Permission(objectId, subjectId), sessionId).Build();
        }

        /// <summary>
        /// The access level travels as the accessLevel query value on a PUT to the object's
        /// permission entry for the subject.
        /// </summary>
        public Request BuildSetPermissionRequest(Identifier objectId, Identifier subjectId, AuthorizatorAccessLevel accessLevel, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("PUT", AuthorizatorPaths.Permission(objectId, subjectId), sessionId)
                .AppendToQuery("accessLevel", accessLevel)
                .Build();
        }

        /// <summary>
        /// accessLevel is always appended; objectType only when it is not Global, so Global reaches
        /// the server as an absent parameter.
        /// </summary>
        public Request BuildCreateAdminRequest(Identifier subjectId, AuthorizatorObjectType type, AuthorizatorAccessLevel accessLevel, string sessionId = null)
        {
            var requestBuilder = builderFactory.CreateRequestBuilderWithSessionId("PUT", AuthorizatorPaths.AdminPermissions(subjectId), sessionId);
            requestBuilder.AppendToQuery("accessLevel", accessLevel);
            if (type != AuthorizatorObjectType.Global)
                requestBuilder.AppendToQuery("objectType", type);

            return requestBuilder.Build();
        }
        
        /// <summary>
        /// No query parameters; the subject id in the path alone selects the result.
        /// </summary>
        public Request BuildGetAllPermissionsRequest(Identifier subjectId, string sessionId = null)
        {
            var requestBuilder = builderFactory.CreateRequestBuilderWithSessionId("GET", AuthorizatorPaths.AllPermissions(subjectId), sessionId);
            return requestBuilder.Build();
        }

        /// <summary>
        /// Same objectType rule as creation, and no access level is sent.
        /// </summary>
        public Request BuildDeleteAdminRequest(Identifier subjectId, AuthorizatorObjectType type, string sessionId = null)
        {
            var requestBuilder = builderFactory.CreateRequestBuilderWithSessionId("DELETE", AuthorizatorPaths.AdminPermissions(subjectId), sessionId);
            if (type != AuthorizatorObjectType.Global)
                requestBuilder.AppendToQuery("objectType", type);

            return requestBuilder.Build();
        }

        public Request BuildGetAdminPermissionsRequest(Identifier subjectId, AuthorizatorObjectType type, string sessionId = null)
        {
            var requestBuilder = builderFactory.CreateRequestBuilderWithSessionId("GET", AuthorizatorPaths.AdminPermissions(subjectId), sessionId);
            if (type != AuthorizatorObjectType.Global)
                requestBuilder.AppendToQuery("objectType", type);
            return requestBuilder.Build();
        }

        public Request BuildGetAllAdminPermissionsRequest(Identifier subject, string sessionId = null)
        {
            return builderFactory.CreateRequestBuilderWithSessionId("GET", AuthorizatorPaths.AllAdminPermissions(subject), sessionId).Build();
        }

        /// <summary>
        /// Each filter is added only when it differs from its default: Global with Show sends no
        /// query, while a non-Global type with Show sends only objectType. The minimal level is
        /// sent under the name accessLevel.
        /// </summary>
        public Request BuildGetAdmins(AuthorizatorObjectType objectType, AuthorizatorAccessLevel minimalLevel, string sessionId)
        {
            var requestBuilder = builderFactory.CreateRequestBuilderWithSessionId("GET", AuthorizatorPaths.Admins(), sessionId);
            if (objectType != AuthorizatorObjectType.Global)
                requestBuilder.AppendToQuery("objectType", objectType);
            if (minimalLevel != AuthorizatorAccessLevel.Show)
                requestBuilder.AppendToQuery("accessLevel", minimalLevel);
            return requestBuilder.Build();
        }
    }
}
