/*
 * Declares v2 checks for roles, for objects by name or by hierarchy level, and for constraints;
 * none takes a session id.
 */
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.CerberusV2;
using Vostok.Logging.Abstractions;


namespace Portal.CerberusV2
{
    public interface ICheckClient
    {
        Task<CheckRolesResult> CheckRolesAsync(CheckRolesRequest request, System.TimeSpan? timeout = null);
        Task<CheckObjectsResult> CheckObjectsAsync(CheckObjectsByNameRequest request, System.TimeSpan? timeout = null);
        Task<CheckObjectsResult> CheckObjectsAsync(CheckObjectsByHierarchyLevelRequest request, System.TimeSpan? timeout = null);
        Task<CheckConstraintsResult> CheckConstraintsAsync(CheckConstraintsRequest request, System.TimeSpan? timeout = null);
        /// <summary>
        /// Takes the v2.1 request, whose subject identity and constraints are fixed at
        /// construction, yet returns the same CheckConstraintsResult as the v2 form.
        /// </summary>
        Task<CheckConstraintsResult> CheckConstraintsAsyncV2_1(Portal.DataModel.CerberusV2_1.CheckConstraintsRequest request, System.TimeSpan? timeout = null);
    }
}
