/*
 * Runs Cerberus access, operation and object checks for a session, and lazily hands out
 * management, management V2 and V2 check clients built from the same settings and cluster client
 * factory. The session-based check methods wrap the caller's session id in an AuthSidIdentity and
 * forward to the subject-based overloads. Those overloads build a request with the check factory
 * and send it through one shared sender using MinimalTimeFirstFireForking3, with a result factory
 * and mapper for each result type. The legacy CheckAccess sits on top of CheckAccessV2, which
 * hides returned roles unless the caller asked for them.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Vostok.Logging.Abstractions;
using Vostok.Clusterclient.Core;
using System.Collections.Generic;

namespace Portal.Cerberus
{
    using DataModel = Portal.DataModel.Cerberus;
    internal class CerberusClient : ICerberusClient
    {
        private readonly IClusterClientRequestSender sender;
        private readonly ILog log;
        private readonly CheckRequestsFactory factory;
        /// <summary>
        /// Kept so the lazily created sub-clients receive the same settings as this client.
        /// </summary>
        private readonly ClientSettings settings;
        private readonly IClusterClientFactory clusterClientFactory;

        /// <summary>
        /// Each sub-client is created on the first read of its property below and reused after
        /// that.
        /// </summary>
        private IManagementClient management;
        private CerberusV2.IManagementClient managementV2;
        private CerberusV2.ICheckClient checkClient;

        internal CerberusClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            this.clusterClientFactory = clusterClientFactory;
            // Settings is needed at once for the log, auth provider and default timeout, so a null
            // fails here instead of on first use.
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.log = settings.VostokLog;
            factory = new CheckRequestsFactory(settings.AuthProvider);
            this.sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus), 
                settings.DefaultTimeout, 
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        public IManagementClient Management => this.management ?? (this.management = new ManagementClient(settings, this.clusterClientFactory));
        public CerberusV2.IManagementClient ManagementV2 => this.managementV2 ?? (this.managementV2 = new CerberusV2.ManagementClient(settings, this.clusterClientFactory));
        public CerberusV2.ICheckClient Check => this.checkClient ?? (this.checkClient = new CerberusV2.CheckClient(settings, this.clusterClientFactory));

        /// <summary>
        /// Reads result.Response only when the V2 call succeeded. On failure the wrapper is built
        /// from the same result with a null response.
        /// </summary>
        public async Task<OperationResult<DataModel.CheckAccessResponse>> CheckAccess(DataModel.CheckAccessRequest request, TimeSpan? timeout = null)
        {
            var result = await CheckAccessV2(request, timeout).ConfigureAwait(false);

            return result.IsSuccessful()
                ? new OperationResult<DataModel.CheckAccessResponse>(result, result.Response)
                : new OperationResult<DataModel.CheckAccessResponse>(result, null);
        }

        public async Task<CheckAccessResult> CheckAccessV2(DataModel.CheckAccessRequest request, TimeSpan? timeout = null)
        {
            // Turns the session-based request into a subject request identified by the client
            // session id, carrying over service and roles.
            var subjectRequest = new DataModel.CheckSubjectAccessRequest
            {
                Service = request.Service,
                SubjectIdentity = new DataModel.AuthSidIdentity { SessionId = request.ClientSessionId },
                Roles = request.Roles,
            };
            var result = await CheckAccess(subjectRequest, timeout).ConfigureAwait(false);
            // Failures, and callers that set ReturnUserRoles, get the service result unchanged.
            // Otherwise status and error fields are rebuilt around a response whose UserRolesList
            // is empty, so roles from the service are dropped.
            if (!result.IsSuccessful() || request.ReturnUserRoles)
            {
                return result;
            }

            var response = new DataModel.CheckAccessResponse { UserRolesList = new List<string>(0) };
            return new CheckAccessResult(result.Status, result.ServiceResponseCode, result.ServiceErrorStatus, result.ServiceErrorMessages, response);
        }

        public Task<CheckOperationsResult> CheckOperations(DataModel.CheckOperationsRequest request, TimeSpan? timeout = null)
        {
            // Same session-to-subject wrapping as CheckAccessV2, but with no post-processing, so
            // the subject overload's task is returned directly.
            var subjectRequest = new DataModel.CheckSubjectOperationsRequest
            {
                Service = request.Service,
                SubjectIdentity = new DataModel.AuthSidIdentity { SessionId = request.ClientSessionId },
                Operations = request.Operations,
            };
            return CheckOperations(subjectRequest, timeout);
        }

        public Task<CheckObjectsResult> CheckObjects(DataModel.CheckObjectsRequest request, TimeSpan? timeout = null)
        {
            // Copies both Operations and Objects, with the caller's session id as the subject
            // identity.
            var subjectRequest = new DataModel.CheckSubjectObjectsRequest
            {
                Service = request.Service,
                SubjectIdentity = new DataModel.AuthSidIdentity { SessionId = request.ClientSessionId },
                Operations = request.Operations,
                Objects = request.Objects,
            };
            return CheckObjects(subjectRequest, timeout);
        }

        /// <summary>
        /// The subject overloads share one pattern: the check factory builds the request, and the
        /// sender applies MinimalTimeFirstFireForking3 with a result factory for error outcomes and
        /// a mapper for the result type.
        /// </summary>
        public Task<CheckAccessResult> CheckAccess(DataModel.CheckSubjectAccessRequest request, TimeSpan? timeout = null)
            => this.sender.SendAsync(factory.CheckAccess(request), RequestStrategy.MinimalTimeFirstFireForking3, CheckAccessResultFactory.Instance,
                CheckAccessResultMapper.Instance, log, timeout);

        public Task<CheckOperationsResult> CheckOperations(DataModel.CheckSubjectOperationsRequest request, TimeSpan? timeout = null)
            => this.sender.SendAsync(factory.CheckOperations(request), RequestStrategy.MinimalTimeFirstFireForking3, CheckOperationsResultFactory.Instance,
                CheckOperationsResultMapper.Instance, log, timeout);

        public Task<CheckObjectsResult> CheckObjects( DataModel.CheckSubjectObjectsRequest request, TimeSpan? timeout = null)
            => this.sender.SendAsync(factory.CheckObjects(request), RequestStrategy.MinimalTimeFirstFireForking3, CheckObjectsResultFactory.Instance,
                CheckObjectsResultMapper.Instance, log, timeout);
    }
}
