/*
 * Client for the authorizator service: each public method asks AuthorizatorRequestFactory for a
 * ready Request and hands it to one shared ClusterClientRequestSender together with a request
 * strategy, the log and the caller's timeout. The sender is built once in the constructor from the
 * authorizator cluster client factory, the authorizator response handler, the default timeout and
 * the optional underlying client settings. Methods that only read use
 * MinimalTimeFirstFireForking3, most writes use Sequential2, and permission deletion and unbinding
 * use Forking3. An events client for the same settings is created on first use of Events, through
 * a second cluster client factory.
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
    public class AuthorizatorClient : IAuthorizatorClient
    {
        /// <summary>
        /// Turns method arguments into Request objects; it is built from the auth provider in
        /// settings, so every request it makes carries that provider.
        /// </summary>
        private readonly AuthorizatorRequestFactory factory;  
        private readonly IClusterClientRequestSender sender;
        private readonly ILog log;
        private readonly ClientSettings settings;
        private readonly IClusterClientFactory eventsClusterClientFactory;
        /// <summary>
        /// Stays null until Events is first read.
        /// </summary>
        private IAuthorizatorEventsClient events;

        /// <summary>
        /// The two factories let the main calls and the events calls use separate cluster client
        /// factories.
        /// </summary>
        internal AuthorizatorClient(ClientSettings settings, IClusterClientFactory authorizatorClusterClientFactory, IClusterClientFactory eventsClusterClientFactory)
        {
            log = settings.VostokLog;
            this.settings = settings;
            this.eventsClusterClientFactory = eventsClusterClientFactory;
            factory = new AuthorizatorRequestFactory(settings.AuthProvider);
            
            // UnderlyingClientSettings may be null; the null-conditional then passes null as the
            // cluster setup instead of calling ToClusterClientSetup. The timeout each call passes
            // to the sender travels alongside the DefaultTimeout given here.
            sender = new ClusterClientRequestSender(
                authorizatorClusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Authorizator),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        /// <summary>
        /// Built on first read and stored in the events field, so later reads return the same
        /// instance; it uses the events factory kept from the constructor, not the authorizator
        /// one.
        /// </summary>
        public IAuthorizatorEventsClient Events => events ?? (events = new AuthorizatorEventsClient(settings, eventsClusterClientFactory));

        /// <summary>
        /// Reads the permissions stored on one object; no subject is sent, so the path is only
        /// {objectId}/permissions.
        /// </summary>
        public Task<OperationResult<AuthorizatorAccessLevel>> GetPermissionsAsync(Identifier objectId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildGetPermissionsRequest(objectId, sessionId);
            return sender.SendAsync<AuthorizatorAccessLevel>(request, RequestStrategy.MinimalTimeFirstFireForking3, log, timeout);
        }

        /// <summary>
        /// Subject comes first here, but the factory takes objectId first, so the path becomes
        /// authorizator/v1.1/{objectId}/permissions/{subjectId}.
        /// </summary>
        public Task<OperationResult<AuthorizatorAccessLevel>> GetPermissionsAsync(Identifier subjectId, Identifier objectId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildGetPermissionsForSubjectRequest(subjectId, objectId, sessionId);
            return sender.SendAsync<AuthorizatorAccessLevel>(request, RequestStrategy.MinimalTimeFirstFireForking3, log, timeout);
        }

        /// <summary>
        /// Sends all ids in one POST body, and the reply is an array of OptionalPermissionResult.
        /// </summary>
        public Task<OperationResult<OptionalPermissionResult[]>> BatchGetPermissionsAsync(Identifier[] objectIds, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildBatchGetPermissionsRequest(objectIds, sessionId);
            return sender.SendAsync<OptionalPermissionResult[]>(request, RequestStrategy.MinimalTimeFirstFireForking3, log, timeout);
        }

        /// <summary>
        /// Arguments are handed to the factory as (objectId, subjectId), the reverse of this
        /// method's own order; that swap is what puts the object before the subject in the path.
        /// </summary>
        public Task<OperationResult> SetPermissionsAsync(Identifier subjectId, Identifier objectId, AuthorizatorAccessLevel accessLevel, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildSetPermissionRequest(objectId, subjectId, accessLevel, sessionId);
            return sender.SendAsync(request, RequestStrategy.Sequential2, log, timeout);
        }
        
        /// <summary>
        /// Uses Forking3 rather than the Sequential2 used for setting a permission; the same swap
        /// of subject and object is made for the factory.
        /// </summary>
        public Task<OperationResult> DeletePermissionsAsync(Identifier subjectId, Identifier objectId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildDeletePermissionRequest(objectId, subjectId, sessionId);
            return sender.SendAsync(request, RequestStrategy.Forking3, log, timeout);
        }
        
        /// <summary>
        /// Container comes first here but second for the factory, giving
        /// authorizator/v1.1/{objectId}/bindings/{containerId}.
        /// </summary>
        public Task<OperationResult> BindAsync(Identifier containerId, Identifier objectId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildBindRequest(objectId, containerId, sessionId);
            return sender.SendAsync(request, RequestStrategy.Sequential2, log, timeout);
        }

        /// <summary>
        /// Same path as BindAsync, sent as DELETE with Forking3.
        /// </summary>
        public Task<OperationResult> UnbindAsync(Identifier containerId, Identifier objectId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildUnbindRequest(objectId, containerId, sessionId);
            return sender.SendAsync(request, RequestStrategy.Forking3, log, timeout);
        }
        
        /// <summary>
        /// Lists containers through a GET on the object's bindings path.
        /// </summary>
        public Task<OperationResult<Identifier[]>> GetContainersAsync(Identifier objectId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildGetContainersRequest(objectId, sessionId);
            return sender.SendAsync<Identifier[]>(request, RequestStrategy.MinimalTimeFirstFireForking3, log, timeout);
        }

        /// <summary>
        /// A non-null container is added to the request as the container query parameter.
        /// </summary>
        public Task<OperationResult> CreateObjectAsync(Identifier objectId, Identifier containerId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildCreateObjectRequest(objectId, containerId, sessionId);
            return sender.SendAsync(request, RequestStrategy.Sequential2, log, timeout);
        }

        /// <summary>
        /// Passes null as the container, so the factory adds no container query parameter and the
        /// PUT goes to the object path alone.
        /// </summary>
        public Task<OperationResult> CreateObjectAsync(Identifier objectId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildCreateObjectRequest(objectId, null, sessionId);
            return sender.SendAsync(request, RequestStrategy.Sequential2, log, timeout);
        }

        public Task<OperationResult> DeleteObjectAsync(Identifier objectId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildDeleteObjectRequest(objectId, sessionId);
            return sender.SendAsync(request, RequestStrategy.Sequential2, log, timeout);
        }

        /// <summary>
        /// POSTs to {objectId}/migrateTo/{newObjectId}; both ids travel in the path.
        /// </summary>
        public Task<OperationResult> MigrateObjectAsync(Identifier objectId, Identifier newObjectId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildMigrateObjectRequest(objectId, newObjectId, sessionId);
            return sender.SendAsync(request, RequestStrategy.Sequential2, log, timeout);
        }

        /// <summary>
        /// objectType defaults to Global, which the factory leaves out of the query; accessLevel is
        /// always sent.
        /// </summary>
        public Task<OperationResult> CreateAdminAsync(Identifier subjectId, AuthorizatorAccessLevel level, AuthorizatorObjectType objectType = AuthorizatorObjectType.Global, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildCreateAdminRequest(subjectId, objectType, level, sessionId);
            return sender.SendAsync(request, RequestStrategy.Sequential2, log, timeout);
        }

        /// <summary>
        /// As with creation, a Global objectType adds no query parameter.
        /// </summary>
        public Task<OperationResult> DeleteAdminAsync(Identifier subjectId, AuthorizatorObjectType objectType = AuthorizatorObjectType.Global, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildDeleteAdminRequest(subjectId, objectType, sessionId);
            return sender.SendAsync(request, RequestStrategy.Sequential2, log, timeout);
        }

        public Task<OperationResult<AuthorizatorAccessLevel>> GetAdminPermissionsAsync(Identifier subjectId, AuthorizatorObjectType objectType = AuthorizatorObjectType.Global, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildGetAdminPermissionsRequest(subjectId, objectType, sessionId);
            return sender.SendAsync<AuthorizatorAccessLevel>(request, RequestStrategy.MinimalTimeFirstFireForking3, log, timeout);
        }

        /// <summary>
        /// Unlike GetAdminPermissionsAsync, this takes no object type and asks the alladmin path
        /// for every admin permission of the subject.
        /// </summary>
        public Task<OperationResult<AdminPermission[]>> GetAllAdminPermissionsAsync(Identifier subject, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildGetAllAdminPermissionsRequest(subject, sessionId);
            return sender.SendAsync<AdminPermission[]>(request, RequestStrategy.MinimalTimeFirstFireForking3, log, timeout);
        }    
        
        public Task<OperationResult<PermissionsCollection>> GetAllPermissionsAsync(Identifier subjectId, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildGetAllPermissionsRequest(subjectId, sessionId);
            return sender.SendAsync<PermissionsCollection>(request, RequestStrategy.MinimalTimeFirstFireForking3, log, timeout);
        }

        /// <summary>
        /// The defaults Global and Show are the values the factory omits, so a call with defaults
        /// sends no query at all.
        /// </summary>
        public Task<OperationResult<Identifier[]>> GetAdminsAsync(AuthorizatorObjectType objectType = AuthorizatorObjectType.Global, AuthorizatorAccessLevel minimalLevel = AuthorizatorAccessLevel.Show, TimeSpan? timeout = null, string sessionId = null)
        {
            var request = factory.BuildGetAdmins(objectType, minimalLevel, sessionId);
            return sender.SendAsync<Identifier[]>(request, RequestStrategy.MinimalTimeFirstFireForking3, log, timeout);
        }
    }
}
