/*
 * Declares create, read, update and delete of operations groups with Portal.DataModel.Cerberus
 * requests; only GetOperationsGroups returns data, and the other three return a bare
 * OperationResult.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Logging.Abstractions;


namespace Portal.Cerberus
{
    public interface IOperationsGroupsClient
    {
        Task<OperationResult> CreateOperationsGroup(CreateOperationsGroupRequest request, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// CerberusV2.IOperationsGroupsClient declares the same four signatures with the same
        /// request and response types.
        /// </summary>
        Task<OperationResult<GetOperationsGroupsResponse>> GetOperationsGroups(GetOperationsGroupsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> UpdateOperationsGroup(UpdateOperationsGroupRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteOperationsGroup(DeleteOperationsGroupRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
