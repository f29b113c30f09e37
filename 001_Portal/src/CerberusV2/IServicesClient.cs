/*
 * Declares the asynchronous operations a client offers on services, on their operations and on
 * their admins, each returning a Task of OperationResult, with a payload type where the call
 * yields data. Every method ends with an optional nullable timeout and an optional sessionId, both
 * defaulting to null, so callers may pass neither. GetService and DeleteService address a service
 * by name; the other calls take a request object.
 */
using System;
using System.Collections.Generic;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.DataModel.Cerberus;
using Portal.DataModel.Cerberus.Entities;
using System.Threading.Tasks;
using Portal.Common;
using Vostok.Clusterclient.Core;
using Vostok.Logging.Abstractions;


namespace Portal.CerberusV2
{
    public interface IServicesClient
    {
        Task<OperationResult<ServiceConfiguration>> GetService(string serviceName, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<IList<ServiceConfiguration>>> GetServicesList( TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// AddService, PatchService and DeleteService return a plain OperationResult with no
        /// payload, so the outcome is all the caller gets back; the same holds for the operation
        /// and admin changes below.
        /// </summary>
        Task<OperationResult> AddService(AddServiceRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> PatchService(PatchServiceRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteService(string serviceName, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> CreateOperation(CreateOperationRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<IList<Operation>>> GetOperations(GetOperationsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> UpdateOperation(UpdateOperationRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteOperation(DeleteOperationRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<GetServiceAdminsResponse>> GetAdmins(GetServiceAdminsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> AddAdmin(AddServiceAdminRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> RemoveAdmin(RemoveServiceAdminRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
