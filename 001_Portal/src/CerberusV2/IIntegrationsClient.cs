/*
 * Declares integration management in two request families. Search by Cerberus id or by types,
 * create, set roles, set operations and delete take the unqualified CerberusV2_2 request types
 * imported above, while the second SearchAsync, CreateAsync, SetOperationsAsync and DeleteAsync
 * take DataModel.CerberusV2 types. Callers choose a family by the request type they build; each
 * create returns its own result type instead of an OperationResult.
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


namespace Portal.CerberusV2
{
    public interface IIntegrationsClient
    {
        /// <summary>
        /// timeout and sessionId default to default, which for TimeSpan? and string is null, as in
        /// the other members.
        /// </summary>
        Task<OperationResult<GetIntegrationsResponse>> SearchByCerberusIdAsync( SearchIntegrationsByCerberusIdRequest byCerberusIdRequest, TimeSpan? timeout = default, string sessionId = default);
        Task<OperationResult<GetIntegrationsResponse>> SearchByTypesAsync(SearchIntegrationsByTypesRequest byCerberusIdRequest, TimeSpan? timeout = default, string sessionId = default);
        /// <summary>
        /// This create result is named by its full ClientEx.Cerberus.V2_2 path; the other
        /// CreateAsync returns an unqualified CreatePandoraResourceResult.
        /// </summary>
        Task<ClientEx.Cerberus.V2_2.CreatePandoraResourceResult> CreateAsync(CreatePandoraResourceIntegrationRequest request, TimeSpan? timeout = default, string sessionId = default);
        /// <summary>
        /// Roles can only be set through the V2_2 request; the DataModel.CerberusV2 family has no
        /// SetRolesAsync.
        /// </summary>
        Task<OperationResult> SetRolesAsync( SetPandoraResourceRolesRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> SetOperationsAsync( SetPandoraResourceOperationsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteAsync(DeleteIntegrationRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<DataModel.CerberusV2.GetIntegrationsResponse>> SearchAsync( DataModel.CerberusV2.SearchIntegrationsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<CreatePandoraResourceResult> CreateAsync(DataModel.CerberusV2.CreatePandoraResourceIntegrationRequest request, TimeSpan? timeout = default, string sessionId = default);
        Task<OperationResult> SetOperationsAsync( DataModel.CerberusV2.SetPandoraResourceOperationsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteAsync(DataModel.CerberusV2.DeleteIntegrationRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
