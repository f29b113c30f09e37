/*
 * Declares constraint management per ServiceArea: read all, set through a SetConstraintsRequest,
 * and reset auth-mode, IP-address or all constraints; every call returns a ConstraintsSet.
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
    public interface IConstraintsClient
    {
        Task<OperationResult<ConstraintsSet>> GetAllAsync(ServiceArea area, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<ConstraintsSet>> SetAsync(SetConstraintsRequest request, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// Each reset takes only the area, so which constraints are reset is chosen by the method
        /// called, not by a request field.
        /// </summary>
        Task<OperationResult<ConstraintsSet>> ResetAuthModeAsync(ServiceArea area, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<ConstraintsSet>> ResetIpAddressAsync(ServiceArea area, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<ConstraintsSet>> ResetAllAsync(ServiceArea area, TimeSpan? timeout = null, string sessionId = null);
    }
}
