/*
 * Declares the top-level Cerberus entry point: the v1 management client, the v2 management and
 * check clients, and access, operation and object checks either by request or by subject. None of
 * the check methods takes a session id.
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
    public interface ICerberusClient
    {
        /// <summary>
        /// Inside Portal.Cerberus, IManagementClient resolves to this namespace's interface; the v2
        /// members name CerberusV2 explicitly.
        /// </summary>
        IManagementClient Management { get; }
        CerberusV2.IManagementClient ManagementV2 { get; }
        CerberusV2.ICheckClient Check { get; }
        Task<OperationResult<DataModel.CheckAccessResponse>> CheckAccess(DataModel.CheckAccessRequest request, TimeSpan? timeout = null);
        /// <summary>
        /// Takes the same request as CheckAccess, but the result comes as a CheckAccessResult
        /// rather than an OperationResult-wrapped response.
        /// </summary>
        Task<CheckAccessResult> CheckAccessV2(DataModel.CheckAccessRequest request, TimeSpan? timeout = null);
        Task<CheckOperationsResult> CheckOperations(DataModel.CheckOperationsRequest request, TimeSpan? timeout = null);
        Task<CheckObjectsResult> CheckObjects(DataModel.CheckObjectsRequest request, TimeSpan? timeout = null);
        Task<CheckAccessResult> CheckAccess(DataModel.CheckSubjectAccessRequest request, TimeSpan? timeout = null);
        Task<CheckOperationsResult> CheckOperations(DataModel.CheckSubjectOperationsRequest request, TimeSpan? timeout = null);
        Task<CheckObjectsResult> CheckObjects( DataModel.CheckSubjectObjectsRequest request, TimeSpan? timeout = null);
    }
}
