/*
 * Declares reading a principal's assignments in a service and granting or revoking roles, using
 * the request types of Portal.Common.Cerberus; the update returns a RolesNamesList.
 */
using System;
using System.Threading.Tasks;
using Portal.Common;
using Portal.Common.Cerberus;
using Vostok.Logging.Abstractions;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Vostok.Clusterclient.Core;


namespace Portal.Cerberus
{
    using DataModel = Portal.DataModel.Cerberus;
    public interface IAssignmentsClient
    {
        Task<OperationResult<DataModel.PrincipalAssignments>> GetPrincipalAssignments(GetPrincipalAssignmentsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<DataModel.RolesNamesList>> UpdatePrincipalAssignments(UpdatePrincipalAssignmentsRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
