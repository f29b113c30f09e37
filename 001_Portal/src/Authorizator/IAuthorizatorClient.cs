/*
 * Declares the authorizator calls: reading and writing permission levels between subject and
 * object Identifiers, binding objects to containers, creating, deleting and migrating objects, and
 * managing admin levels per AuthorizatorObjectType, with event reads reached through Events. Every
 * method ends with an optional timeout and then an optional sessionId, both null by default.
 */
using System;
using System.Threading.Tasks;
using Portal.Common;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.DataModel.Authorizator;
using Vostok.Logging.Abstractions;


namespace Portal.Authorizator
{
    public interface IAuthorizatorClient
    {
        IAuthorizatorEventsClient Events { get; }
        /// <summary>
        /// Omits the subject, unlike the next overload; there both ids are Identifier, so swapping
        /// subjectId and objectId still compiles.
        /// </summary>
        Task<OperationResult<AuthorizatorAccessLevel>> GetPermissionsAsync(Identifier objectId, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<AuthorizatorAccessLevel>> GetPermissionsAsync(Identifier subjectId, Identifier objectId, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// Like the one-id GetPermissionsAsync, it takes no subject; it returns an array of
        /// OptionalPermissionResult for the objectIds.
        /// </summary>
        Task<OperationResult<OptionalPermissionResult[]>> BatchGetPermissionsAsync(Identifier[] objectIds, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// Argument order is subject, object, then level.
        /// </summary>
        Task<OperationResult> SetPermissionsAsync(Identifier subjectId, Identifier objectId, AuthorizatorAccessLevel accessLevel, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeletePermissionsAsync(Identifier subjectId, Identifier objectId, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// Bind and Unbind take the container first, whereas CreateObjectAsync takes the object
        /// first and the container second.
        /// </summary>
        Task<OperationResult> BindAsync(Identifier containerId, Identifier objectId, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> UnbindAsync(Identifier containerId, Identifier objectId, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<Identifier[]>> GetContainersAsync(Identifier objectId, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> CreateObjectAsync(Identifier objectId, Identifier containerId, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> CreateObjectAsync(Identifier objectId, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteObjectAsync(Identifier objectId, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// The current id comes first and the new id second.
        /// </summary>
        Task<OperationResult> MigrateObjectAsync(Identifier objectId, Identifier newObjectId, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// When objectType is omitted, this call and the next two act on
        /// AuthorizatorObjectType.Global.
        /// </summary>
        Task<OperationResult> CreateAdminAsync(Identifier subjectId, AuthorizatorAccessLevel level, AuthorizatorObjectType objectType = AuthorizatorObjectType.Global, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteAdminAsync(Identifier subjectId, AuthorizatorObjectType objectType = AuthorizatorObjectType.Global, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<AuthorizatorAccessLevel>> GetAdminPermissionsAsync(Identifier subjectId, AuthorizatorObjectType objectType = AuthorizatorObjectType.Global, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// The parameter is named subject here, not subjectId as elsewhere, which matters for named
        /// arguments.
        /// </summary>
        Task<OperationResult<AdminPermission[]>> GetAllAdminPermissionsAsync(Identifier subject, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<PermissionsCollection>> GetAllPermissionsAsync(Identifier subjectId, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// With no arguments it lists admins of the Global type whose level is at least Show.
        /// </summary>
        Task<OperationResult<Identifier[]>> GetAdminsAsync(AuthorizatorObjectType objectType = AuthorizatorObjectType.Global, AuthorizatorAccessLevel minimalLevel = AuthorizatorAccessLevel.Show, TimeSpan? timeout = null, string sessionId = null);
    }
}
