/*
 * Declares get, set and reset of auth-mode constraints; despite the CerberusV2 namespace, set and
 * both results use the CerberusV2_1 types.
 */
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using AuthModeConstraints = Portal.DataModel.CerberusV2_1.AuthModeConstraints;
using SetAuthConstraintsRequest = Portal.DataModel.CerberusV2_1.SetAuthConstraintsRequest;
using Portal.DataModel.Cerberus;
using Portal.DataModel.CerberusV2_1;
using Vostok.Logging.Abstractions;


namespace Portal.CerberusV2
{
    public interface IConstraintsClient
    {
        Task<OperationResult<AuthModeConstraints>> GetAuthConstraintsAsync(GetAuthConstraintsRequest request, System.TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<AuthModeConstraints>> SetAuthConstraintsAsync(SetAuthConstraintsRequest request, System.TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> ResetAuthConstraintsAsync(ResetAuthConstraintsRequest request, System.TimeSpan? timeout = null, string sessionId = null);
    }
}
