/*
 * Declares the session service's client: reading a session's state (plain, with requisites, or
 * under a second factor), counting and deleting sessions, refreshing a session and patching its
 * requisites. Every call takes an optional timeout and returns an OperationResult, carrying a
 * payload where one is read.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Portal.Auth;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.Auth.Requests;
using Vostok.Logging.Abstractions;
using OperationResult = Portal.Common.OperationResult;
using Request = Vostok.Clusterclient.Core.Model.Request;


namespace Portal.Sessions
{
    public interface ISessionsClient
    {
        Task<OperationResult<SessionState>> GetSessionStateAsync( string sessionId, TimeSpan? timeout = null);
        /// <summary>
        /// excludeTypes must not be null here, unlike the CanBeNull lists that the delete overloads
        /// accept.
        /// </summary>
        Task<OperationResult<int>> GetSessionsCountAsync( string sessionId, [NotNull] IList<string> excludeTypes, TimeSpan? timeout = null);
        Task<OperationResult> DeleteSessionAsync( string sessionId, TimeSpan? timeout = null);
        Task<OperationResult> DeleteAllSessionsAsync( string sessionId, bool exceptMe, [CanBeNull] IList<string> excludeTypes = null, TimeSpan? timeout = null);
        /// <summary>
        /// Chooses sessions by user id instead of a session id; givenSid may be null.
        /// </summary>
        Task<OperationResult> DeleteAllSessionsAsync( Guid userId, [CanBeNull] string givenSid, [CanBeNull] IList<string> excludeTypes = null, TimeSpan? timeout = null);
        Task<OperationResult> BatchDeleteSessionsAsync( [NotNull] BatchDeleteSessionsRequest batchDeleteSessionsRequest, TimeSpan? timeout = null);
        Task<OperationResult<SessionState>> GetSecondFactorSessionState( string sessionId, TimeSpan? timeout = null);
        Task<OperationResult<SessionState>> GetSecondFactorSessionState( string sessionId, string ipAddress, TimeSpan? timeout = null);
        Task<OperationResult<SessionResponse>> RefreshSession( RefreshSessionRequest refreshSessionRequest, TimeSpan? timeout = null);
        Task<OperationResult<SessionStateWithRequisites>> GetSessionWithRequisitesAsync( string sessionId, TimeSpan? timeout = null);
        Task<OperationResult> PatchSessionRequisitesAsync( PatchSessionRequisitesRequest patchRequest, TimeSpan? timeout = null);
    }
}
