/*
 * Declares reading, setting and resetting auth-mode constraints with the Portal.DataModel.Cerberus
 * types; get and set return AuthModeConstraints, while reset returns a bare OperationResult with
 * no payload.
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
    public interface IConstraintsClientV2
    {
        Task<OperationResult<AuthModeConstraints>> GetAuthConstraintsAsync(GetAuthConstraintsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<AuthModeConstraints>> SetAuthConstraintsAsync(SetAuthConstraintsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> ResetAuthConstraintsAsync(ResetAuthConstraintsRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}
