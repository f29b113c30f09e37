/*
 * Wraps the sessions service behind a small async API: each public method checks its input, asks
 * SessionsRequestFactory for a ready request, and hands it to one shared
 * ClusterClientRequestSender together with a request strategy, the log and an optional timeout.
 * Most methods that take a session id first run IsValidSessionId; a non-empty id in the wrong
 * format ends in an IncorrectArguments/400 result without any network call, while a null or empty
 * id throws instead. GetSecondFactorSessionState is built on GetSessionStateAsync and adds a check
 * on the returned state, and GetSessionsCountAsync unwraps the response into a plain count.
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
    /// <summary>
    /// The three dependencies and the compiled regex are created once per instance, and no method
    /// reassigns them afterwards.
    /// </summary>
    internal class SessionsClient : ISessionsClient
    {
        [NotNull] private readonly ILog log;
        [NotNull] private readonly IClusterClientRequestSender sender;
        [NotNull] private readonly SessionsRequestFactory factory;

        /// <summary>
        /// Anchored with \A and \z, so the whole string must be hex digits and a trailing newline
        /// is rejected; the required length of 64 is checked separately in IsValidSessionId.
        /// </summary>
        private readonly System.Text.RegularExpressions.Regex sessionIdRegex = 
            new System.Text.RegularExpressions.Regex(@"\A\b[0-9a-fA-F]+\b\z", System.Text.RegularExpressions.RegexOptions.Compiled);
            

        internal SessionsClient(
            [NotNull] Common.ClientSettings settings,
            [NotNull] IClusterClientFactory clusterClientFactory)
        {
            // Only settings is null-checked here; clusterClientFactory is passed on to the sender
            // as it is.
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            // The log field is assigned before the sender is built because the sender constructor
            // receives this same log.
            this.log = settings.VostokLog;
            this.factory = new SessionsRequestFactory(settings.AuthProvider);
            // Response handling is chosen for the Sessions service type; when
            // UnderlyingClientSettings is null the ?. yields null and that null is passed as the
            // cluster client setup.
            this.sender = new ClusterClientRequestSender(
                clusterClientFactory,
                ServiceResponseHandlerFactory.HandlerFor(ServiceType.Sessions),
                settings.DefaultTimeout,
                log,
                settings.UnderlyingClientSettings?.ToClusterClientSetup());
        }
        
        public Task<OperationResult<SessionState>> GetSessionStateAsync(
            string sessionId,
            TimeSpan? timeout = null)
        {
            // A badly formatted id becomes an already completed failed task rather than an
            // exception; because this method is not async, a null or empty id throws from
            // IsValidSessionId synchronously, before any task exists.
            if (!IsValidSessionId(sessionId))
                return Task.FromResult(OperationResult<SessionState>.CreateError(OperationStatus.IncorrectArguments, (int)HttpStatusCode.BadRequest));
                
            var request = factory.GetSessionStateRequest(sessionId);
            // This is the only call here that uses MinimalTimeFirstFireForking3;
            // GetSecondFactorSessionState also reaches the service through this method.
            return sender.SendAsync<SessionState>(request, RequestStrategy.MinimalTimeFirstFireForking3, log, timeout);
        }

        public async Task<OperationResult<int>> GetSessionsCountAsync(
            string sessionId,
            [NotNull] IList<string> excludeTypes,
            TimeSpan? timeout = null)
        {
            // Because this method is async, the ArgumentException for a null or empty id is
            // captured in the returned task instead of being thrown at the call site.
            if (!IsValidSessionId(sessionId))
                return OperationResult<int>.CreateError(OperationStatus.IncorrectArguments, (int)HttpStatusCode.BadRequest);

            var request = factory.GetSessionCountRequest(sessionId, excludeTypes);
            var result = await sender.SendAsync<SessionsCountResponse>(request, RequestStrategy.Forking3, log, timeout)
                .ConfigureAwait(false);
            // Response.Count is read only on success; a failed call becomes a result built from
            // the failure with 0 as its value, so callers must check the status rather than trust
            // the number.
            return result.IsSuccessful()
                ? new OperationResult<int>(result, result.Response.Count)
                : new OperationResult<int>(result, 0);
        }

        public Task<OperationResult> DeleteSessionAsync(
            string sessionId,
            TimeSpan? timeout = null)
        {
            // Same pattern as GetSessionStateAsync: a malformed id gives a completed 400 result,
            // and an empty id throws synchronously.
            if (!IsValidSessionId(sessionId))
                return Task.FromResult(OperationResult.CreateError(OperationStatus.IncorrectArguments, (int)HttpStatusCode.BadRequest));
                
            var request = factory.DeleteSessionRequest(sessionId);
            return sender.SendAsync(request, RequestStrategy.Forking3, log, timeout);
        }

        public Task<OperationResult> DeleteAllSessionsAsync(
            string sessionId,
            bool exceptMe,
            [CanBeNull] IList<string> excludeTypes = null,
            TimeSpan? timeout = null)
        {
            if (!IsValidSessionId(sessionId))
                return Task.FromResult(OperationResult.CreateError(OperationStatus.IncorrectArguments, (int) HttpStatusCode.BadRequest));
                            
            // exceptMe and excludeTypes go straight to the factory, which turns them into query
            // parameters.
            var request = factory.DeleteAllSessionsRequest(sessionId, exceptMe, excludeTypes);
            return sender.SendAsync(request, RequestStrategy.Forking3, log, timeout);
        }

        public Task<OperationResult> DeleteAllSessionsAsync(
            Guid userId,
            [CanBeNull] string givenSid,
            [CanBeNull] IList<string> excludeTypes = null,
            TimeSpan? timeout = null)
        {
            // This overload identifies the user by Guid and runs no session id validation;
            // givenSid is handed to the factory as the session id of the request.
            var request = factory.DeleteAllSessionsRequest(userId, givenSid, excludeTypes);
            return sender.SendAsync(request, RequestStrategy.Forking3, log, timeout);
        }
        
        public Task<OperationResult> BatchDeleteSessionsAsync(
            [NotNull] BatchDeleteSessionsRequest batchDeleteSessionsRequest,
            TimeSpan? timeout = null)
        {
            // A null request throws synchronously; otherwise the factory puts the request object
            // into the body and it is sent with Forking2.
            if (batchDeleteSessionsRequest == null)
                throw new ArgumentNullException(nameof(batchDeleteSessionsRequest));

            var request = factory.BatchDeleteSessionsRequest(batchDeleteSessionsRequest);

            return sender.SendAsync(request, RequestStrategy.Forking2, log, timeout);
        }

        public async Task<OperationResult<SessionState>> GetSecondFactorSessionState(
            string sessionId,
            TimeSpan? timeout = null)
        {
            if (!IsValidSessionId(sessionId))
                return OperationResult<SessionState>.CreateError(OperationStatus.IncorrectArguments, (int)HttpStatusCode.BadRequest);
                
            // Failures from the state lookup, including a 400 for a malformed id, are returned
            // unchanged by the next check.
            var sessionStateResult = await GetSessionStateAsync(sessionId, timeout ).ConfigureAwait(false);
            if (!sessionStateResult.IsSuccessful())
                return sessionStateResult;
            // A session counts as second-factor only when at least two factor types were provided;
            // with 0 or 1 the caller gets a 403 service error whose response value is null.
            if (sessionStateResult.Response.FactorTypesProvided < 2)
                return new OperationResult<SessionState>(
                    OperationResultFactory.Instance.CreateServiceError
                        (403, ErrorStatus.UnverifiedIpAddress, new List<string> { "Сессия не двухфакторная" }),
                    null);

            return sessionStateResult;
        }
        
        [Obsolete("Use without IP")]
        // ReSharper disable once PossiblyMistakenUseOfParamsMethod
        public Task<OperationResult<SessionState>> GetSecondFactorSessionState(
            string sessionId,
            string ipAddress,
            TimeSpan? timeout = null)
        {
            // Forwards to the overload above with the same session id and timeout.
            return GetSecondFactorSessionState(sessionId, timeout);
        }

        public async Task<OperationResult<SessionResponse>> RefreshSession(
            RefreshSessionRequest refreshSessionRequest,
            TimeSpan? timeout = null)
        {
            // No session id check is done here: the factory takes Sid from the request or falls
            // back to the auth provider's current session id.
            var request = factory.RefreshSessionRequest(refreshSessionRequest);
            var result = await sender
                .SendAsync<SessionResponse>(request, RequestStrategy.Sequential1, log, timeout)
                .ConfigureAwait(false);
            return result;
        }
        
        public Task<OperationResult<SessionStateWithRequisites>> GetSessionWithRequisitesAsync(
            string sessionId,
            TimeSpan? timeout = null)
        {
            if (!IsValidSessionId(sessionId))
                return Task.FromResult(OperationResult<SessionStateWithRequisites>.CreateError(OperationStatus.IncorrectArguments, (int) HttpStatusCode.BadRequest));
            var request = factory.GetSessionWithRequisitesRequest(sessionId);
            return sender.SendAsync<SessionStateWithRequisites>(request, RequestStrategy.Forking3, log, timeout);
        }

        public async Task<OperationResult> PatchSessionRequisitesAsync(
            PatchSessionRequisitesRequest patchRequest,
            TimeSpan? timeout = null)
        {
            // The session id is checked before Content, so a malformed Sid returns 400 even when
            // Content is null, while a valid Sid with null Content throws ArgumentException.
            if (!IsValidSessionId(patchRequest.Sid))
                return OperationResult.CreateError(OperationStatus.IncorrectArguments, (int)HttpStatusCode.BadRequest);
            if(patchRequest.Content == null)
                throw new ArgumentException("patchRequest.Content");

            var request = factory.PatchSessionRequisitesRequest(patchRequest.Sid, patchRequest.Content);
            var result = await sender
                .SendAsync(request, RequestStrategy.Forking2, log, timeout)
                .ConfigureAwait(false);
            return result;
        }
        
        /// <summary>
        /// Returns true only for exactly 64 hex characters: a 64-character string of 0-9 and a-f
        /// passes, while 63 characters or a single 'g' fails. The &amp;&amp; short-circuits, so the
        /// regex runs only on strings of length 64. Null or empty input throws ArgumentException
        /// instead of returning false.
        /// </summary>
        private bool IsValidSessionId(string sessionId)
        {
            if(string.IsNullOrEmpty(sessionId))
                throw new ArgumentException(nameof(sessionId));
            
            return sessionId.Length == 64 && sessionIdRegex.IsMatch(sessionId);
        }
    }
}
