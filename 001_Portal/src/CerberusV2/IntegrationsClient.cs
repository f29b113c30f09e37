/*
 * Wraps integration management calls to the Cerberus service. Each public method asks a request
 * factory to build a request from the typed request and session id, then hands it to one shared
 * cluster request sender with a request strategy, the log and the optional timeout. Two factories
 * sit side by side: one for the V2_2 data model and one for the older CerberusV2 model, which only
 * the obsolete overloads use. Searches use Forking2 and every state change uses Sequential1. The
 * constructor is internal, so instances come only from inside the assembly.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.CerberusV2_2.Requests.Integrations;
using Portal.DataModel.CerberusV2_2.Requests.Integrations.Create;
using Portal.DataModel.CerberusV2_2.Requests.Integrations.SearchByCerberusId;
using Portal.DataModel.CerberusV2_2.Requests.Integrations.SearchByTypes;
using Portal.DataModel.CerberusV2_2.Requests.Integrations.SetOperations;
using Portal.DataModel.CerberusV2_2.Requests.Integrations.SetRoles;
using Portal.DataModel.CerberusV2_2.Responses.Integrations;
using static Portal.ClientEx.Common.ClusterClient.IClusterClientRequestSenderExtensions;

// ReSharper disable IdentifierTypo
// ReSharper disable CommentTypo

namespace Portal.CerberusV2
{
    public class IntegrationsClient : IIntegrationsClient
    {
        /// <summary>
        /// Builds requests for the obsolete overloads that take DataModel.CerberusV2 types; both
        /// factories receive the same auth provider.
        /// </summary>
        private readonly IntegrationsRequestsFactory factoryLegacy;
        private readonly IntegrationsRequestsFactory_V2_2 factory;
        private readonly Vostok.Logging.Abstractions.ILog log;
        /// <summary>
        /// One sender serves every call, so all methods share the same cluster setup, response
        /// handling and default timeout.
        /// </summary>
        private readonly IClusterClientRequestSender sender;

        internal IntegrationsClient(Common.ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            log = settings.VostokLog;
            factoryLegacy = new IntegrationsRequestsFactory(settings.AuthProvider);
            factory = new IntegrationsRequestsFactory_V2_2(settings.AuthProvider);
            // Responses are interpreted by the Cerberus handler; when UnderlyingClientSettings is
            // null, the null-conditional passes null as the cluster setup instead of throwing.
            sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Cerberus),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }

        #region New

        /// <summary>
        /// sessionId goes into the request factory, while timeout goes to the sender per call; the
        /// sender already received settings.DefaultTimeout at construction.
        /// </summary>
        public Task<OperationResult<GetIntegrationsResponse>> SearchByCerberusIdAsync(
            SearchIntegrationsByCerberusIdRequest byCerberusIdRequest, TimeSpan? timeout = default, string sessionId = default)
        {
            return sender.SendAsync<GetIntegrationsResponse>(factory.SearchByCerberusId(byCerberusIdRequest, sessionId),
                RequestStrategy.Forking2, log, timeout);
        }

        /// <summary>
        /// The parameter keeps the name byCerberusIdRequest but carries a type filter, and it is
        /// forwarded to factory.SearchByTypes, not SearchByCerberusId.
        /// </summary>
        public Task<OperationResult<GetIntegrationsResponse>> SearchByTypesAsync(SearchIntegrationsByTypesRequest byCerberusIdRequest, TimeSpan? timeout = default,
            string sessionId = default)
        {
            return sender.SendAsync<GetIntegrationsResponse>(factory.SearchByTypes(byCerberusIdRequest, sessionId),
                RequestStrategy.Forking2, log, timeout);
        }

        /// <summary>
        /// Unlike the searches, this overload hands the sender a result factory and a mapper from
        /// the ClientEx.Cerberus.V2_2 namespaces, so the task yields a CreatePandoraResourceResult
        /// rather than an OperationResult.
        /// </summary>
        public Task<ClientEx.Cerberus.V2_2.CreatePandoraResourceResult> CreateAsync(CreatePandoraResourceIntegrationRequest request,
            TimeSpan? timeout = default, string sessionId = default)
        {
            return sender.SendAsync<ClientEx.Cerberus.V2_2.CreatePandoraResourceResult>(
                factory.Create(request, sessionId), RequestStrategy.Sequential1, ClientEx.Cerberus.V2_2.CreatePandoraResourceResultFactory.Instance,
                ClientEx.Cerberus.Mappers.V2_2.CreatePandoraResourceResultMapper.Instance,
                log, timeout);
        }

        /// <summary>
        /// The untyped SendAsync overload yields an OperationResult with no payload type.
        /// </summary>
        public Task<OperationResult> SetRolesAsync(
            SetPandoraResourceRolesRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.SetRoles(request, sessionId), RequestStrategy.Sequential1, log, timeout);
        }

        public Task<OperationResult> SetOperationsAsync(
            SetPandoraResourceOperationsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.SetOperations(request, sessionId), RequestStrategy.Sequential1, log, timeout);
        }

        public Task<OperationResult> DeleteAsync(DeleteIntegrationRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factory.Delete(request, sessionId), RequestStrategy.Sequential1, log, timeout);
        }

        #endregion

        #region Legacy

        /// <summary>
        /// Kept for callers on the CerberusV2 model; the attribute points them to
        /// SearchByCerberusIdAsync, and the request is built by factoryLegacy.
        /// </summary>
        [Obsolete("Используйте SearchByCerberusIdAsync")]
        public Task<OperationResult<DataModel.CerberusV2.GetIntegrationsResponse>> SearchAsync(
            DataModel.CerberusV2.SearchIntegrationsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync<DataModel.CerberusV2.GetIntegrationsResponse>(
                factoryLegacy.Search(request, sessionId), RequestStrategy.Forking2, log, timeout);
        }

        /// <summary>
        /// Uses the unqualified result factory, mapper and result type, not the
        /// ClientEx.Cerberus.V2_2 ones, so this overload returns a different
        /// CreatePandoraResourceResult type than the newer CreateAsync.
        /// </summary>
        [Obsolete("Используйте перегрузку CreateAsync с CreatePandoraResourceIntegrationRequest из модуля Portal.DataModel.CerberusV2_2")]
        public Task<CreatePandoraResourceResult> CreateAsync(DataModel.CerberusV2.CreatePandoraResourceIntegrationRequest request,
            TimeSpan? timeout = default, string sessionId = default)
        {
            return sender.SendAsync<CreatePandoraResourceResult>(
                factoryLegacy.Create(request, sessionId), RequestStrategy.Sequential1, CreatePandoraResourceResultFactory.Instance,
                CreatePandoraResourceResultMapper.Instance,
                log, timeout);
        }

        [Obsolete("Используйте перегрузку SetOperationsAsync с SetPandoraResourceOperationsRequest из модуля Portal.DataModel.CerberusV2_2")]
        public Task<OperationResult> SetOperationsAsync(
            DataModel.CerberusV2.SetPandoraResourceOperationsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factoryLegacy.SetOperations(request, sessionId), RequestStrategy.Sequential1, log, timeout);
        }

        /// <summary>
        /// The two overloads differ only in the namespace of the request type, so the compiler
        /// picks legacy or V2_2 from the argument's static type.
        /// </summary>
        [Obsolete("Используйте перегрузку DeleteAsync с DeleteIntegrationRequest из модуля Portal.DataModel.CerberusV2_2")]
        public Task<OperationResult> DeleteAsync(DataModel.CerberusV2.DeleteIntegrationRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return sender.SendAsync(
                factoryLegacy.Delete(request, sessionId), RequestStrategy.Sequential1, log, timeout);
        }

        #endregion

    }
}
