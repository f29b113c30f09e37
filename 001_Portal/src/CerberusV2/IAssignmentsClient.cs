/*
 * Declares the v2 assignment calls with the same request and result types as
 * Portal.Cerberus.IAssignmentsClient; timeout is written as System.TimeSpan because System isn't
 * imported here.
 */
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.Common.Cerberus;
using Portal.DataModel.Cerberus;
using Vostok.Logging.Abstractions;


namespace Portal.CerberusV2
{
    public interface IAssignmentsClient
    {
        Task<OperationResult<PrincipalAssignments>> GetPrincipalAssignments(GetPrincipalAssignmentsRequest request, System.TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<RolesNamesList>> UpdatePrincipalAssignments(UpdatePrincipalAssignmentsRequest request, System.TimeSpan? timeout = null, string sessionId = null);
    }
}
