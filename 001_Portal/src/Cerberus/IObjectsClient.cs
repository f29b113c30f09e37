/*
 * Declares object operations: fetch, update and delete by name, create returning an Object, and a
 * paged SearchResponse listing of a service's objects.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Portal.DataModel.Cerberus.Entities;
using Vostok.Logging.Abstractions;
using Object = Portal.DataModel.Cerberus.Entities.Object;


namespace Portal.Cerberus
{
    public interface IObjectsClient
    {
        Task<OperationResult<Object>> GetObject(GetObjectByNameRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<SearchResponse<Object>>> GetServiceObjects(GetServiceObjectsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<Object>> CreateObject(CreateObjectRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> UpdateObject(UpdateObjectByNameRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteObject(DeleteObjectByNameRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
