/*
 * Exposes the portal's authentication and session operations as asynchronous calls that return
 * OperationResult values. Each auth call checks its argument, has AuthRequestFactory build a
 * request, and hands that request to one shared ClusterClientRequestSender with the client's log
 * and an optional timeout. Some calls also pick a request strategy, or a custom result factory and
 * mapper. Session queries, refreshes and deletions go straight to a SessionsClient built from the
 * same settings but a separate cluster client factory. Many operations come in pairs: the "2"
 * method returns the full response, and its partner awaits it and keeps one value, such as the
 * session id, a key or a strength level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Portal.ClientEx.Auth.Mappers;
using Portal.ClientEx.Auth.Results;
using Portal.ClientEx.Common;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.Auth;
using Portal.DataModel.Auth.Requests;
using Portal.DataModel.Auth.Responses;
using Portal.Requisites;
using Portal.Sessions;
using Vostok.Clusterclient.Core.Strategies;

namespace Portal.Auth
{
	/// <summary>
	/// Every field is readonly and is assigned only in the constructor, so an instance needs no
	/// further setup before its methods are called.
	/// </summary>
	public class AuthClient : IAuthClient
	{
		#region Constructor and private fields

		/// <summary>
		/// Taken from settings.VostokLog. The same log goes to every send through the sender.
		/// </summary>
		private readonly Vostok.Logging.Abstractions.ILog log;
		/// <summary>
		/// Carries every auth-service request in this class. The session methods never use it.
		/// </summary>
		private readonly IClusterClientRequestSender sender;
		/// <summary>
		/// Turns each typed request object into an outgoing request. It is configured once, with
		/// settings.AuthProvider.
		/// </summary>
		private readonly AuthRequestFactory factory;
		/// <summary>
		/// Receives every session query, refresh and deletion, over the sessions cluster client
		/// factory rather than the auth one.
		/// </summary>
		private readonly ISessionsClient sessionsClient;

		/// <summary>
		/// Internal, so instances are created from inside the same assembly. The two factories let
		/// auth traffic and session traffic go to different clusters while sharing one settings
		/// object.
		/// </summary>
		internal AuthClient(
			ClientSettings settings,
			IClusterClientFactory authClusterClientFactory,
			IClusterClientFactory sessionsClusterClientFactory)
		{
			// Checked first because every later line reads settings. Without this check, a null
			// would surface as a NullReferenceException instead.
			if (settings == null)
				throw new ArgumentNullException(nameof(settings));

			log = settings.VostokLog;

			factory = new AuthRequestFactory(settings.AuthProvider);

			// Response handling is fixed to the Auth service type. When UnderlyingClientSettings
			// is null, the null-conditional passes a null setup instead of throwing, and
			// settings.DefaultTimeout becomes the sender's fallback timeout.
			sender = new ClusterClientRequestSender(
				authClusterClientFactory,
				ServiceResponseHandlerFactory.HandlerFor(ServiceType.Auth),
				settings.DefaultTimeout,
				log,
				settings.UnderlyingClientSettings?.ToClusterClientSetup()
			);

			// Gets the whole settings object, not only the log, so the sessions client builds its
			// own sender from the same configuration.
			sessionsClient = new SessionsClient(settings, sessionsClusterClientFactory);
		}

		#endregion

		#region Methods

		/// <exception cref="ArgumentNullException"></exception>
		public Task<OperationResult> UserRegisterAsync(UserRegisterRequest userRegisterRequest, TimeSpan? timeout = null)
		{
			// This method is not async, so the exception is thrown at the call site before any
			// request is built.
			if (userRegisterRequest == null)
				throw new ArgumentNullException(nameof(userRegisterRequest));

			var request = factory.UserRegisterRequest(userRegisterRequest);

			// No strategy is given, so the sender overload that uses its default strategy is
			// called. The untyped result carries status only, with no response body.
			return sender.SendAsync(request, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException"></exception>
		public Task<OperationResult> UserRegisterByPhoneAsync(UserRegisterByPhoneRequest userRegisterByPhoneRequest, TimeSpan? timeout = null)
		{
			if (userRegisterByPhoneRequest == null)
				throw new ArgumentNullException(nameof(userRegisterByPhoneRequest));

			var request = factory.UserRegisterByPhoneRequest(userRegisterByPhoneRequest);

			return sender.SendAsync(request, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException"></exception>
		public Task<OperationResult<SessionResponse>> ApproveRegisterByPhoneAsync(ApprovePhoneRequest approvePhoneRequest, TimeSpan? timeout = null)
		{
			if (approvePhoneRequest == null)
				throw new ArgumentNullException(nameof(approvePhoneRequest));

			var request = factory.UserRegisterByPhoneApproveRequest(approvePhoneRequest);

			// The typed overload deserializes a successful reply into SessionResponse, the same
			// shape the other approve and auth calls return.
			return sender.SendAsync<SessionResponse>(request, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException"></exception>
		public async Task<OperationResult<string>> ApproveUserRegisterAsync(
			ApproveEmailRequest approveEmailRequest,
			TimeSpan? timeout = null)
		{
			// Because this wrapper is async, an ArgumentNullException thrown by
			// ApproveUserRegisterAsync2 reaches the caller inside the returned task, not at the
			// call site.
			var operationResult =
				await ApproveUserRegisterAsync2(approveEmailRequest, timeout).ConfigureAwait(false);

			// Keeps only the session id from the SessionResponse. On failure the string is null.
			return GetSessionIdIfSuccessful(operationResult);
		}

		/// <exception cref="ArgumentNullException"></exception>
		public Task<OperationResult<SessionResponse>> ApproveUserRegisterAsync2(
			ApproveEmailRequest approveEmailRequest, 
			TimeSpan? timeout = null)
		{
			if (approveEmailRequest == null)
				throw new ArgumentNullException(nameof(approveEmailRequest));

			var request = factory.UserRegisterApproveRequest(approveEmailRequest);

			return sender.SendAsync<SessionResponse>(request, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException"></exception>
		public Task<OperationResult> UserRegisterTrustedAsync(
			UserRegisterTrustedRequest userRegisterTrustedRequest,
			string sessionId = null,
			TimeSpan? timeout = null)
		{
			if (userRegisterTrustedRequest == null)
				throw new ArgumentNullException(nameof(userRegisterTrustedRequest));

			// sessionId is optional and is passed to the factory unchanged, null included.
			var request = factory.UserRegisterTrustedRequest(userRegisterTrustedRequest, sessionId);

			return sender.SendAsync(request, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException">registerRequest is null, one of the arguments in it is null.</exception>
		/// <exception cref="ArgumentException">One of the arguments is null or empty.</exception>
		public Task<OperationResult> RegisterExternalServiceIdAsync(RegisterExternalServiceIdRequest registerRequest, TimeSpan? timeout = null)
		{
			if (registerRequest == null)
				throw new ArgumentNullException(nameof(registerRequest));

			// ServiceUserId must be non-empty. The nameof text becomes the exception's message,
			// not its parameter name.
			if (string.IsNullOrEmpty(registerRequest.ServiceUserId))
				throw new ArgumentException(nameof(registerRequest.ServiceUserId));

			// A request needs either a phone or a user id. Example: empty Phone and null UserId
			// throws. Empty Phone with UserId set passes, and so does any non-empty Phone.
			if (string.IsNullOrEmpty(registerRequest.Phone))
			{
				if (registerRequest.UserId == null) 
					throw new ArgumentException("Both Phone and UserId are null");
			}

			var request = factory.RegisterExternalServiceIdRequest(registerRequest);

			return sender.SendAsync(request, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentException">password is null or empty.</exception>
		public async Task<OperationResult<PasswordStrengthLevel>> GetPassStrengthAsync(
			string password,
			TimeSpan? timeout = null)
		{
			// A null or empty password makes GetPassStrengthAsync2 throw ArgumentException. Since
			// this method is async, the exception arrives as a faulted task.
			var operationResult = await GetPassStrengthAsync2(password, timeout).ConfigureAwait(false);

			// A failed call still yields a level, PasswordStrengthLevel.Error, built from the
			// original result. Callers should check the status before trusting the level.
			return operationResult.IsSuccessful()
				? new OperationResult<PasswordStrengthLevel>(operationResult, operationResult.Response.PasswordStrengthLevel)
				: new OperationResult<PasswordStrengthLevel>(operationResult, PasswordStrengthLevel.Error);
		}

		/// <exception cref="ArgumentException">password is null or empty.</exception>
		public Task<OperationResult<GetPassStrengthResponse>> GetPassStrengthAsync2(string password, TimeSpan? timeout = null)
		{
			if (string.IsNullOrEmpty(password))
				throw new ArgumentException(nameof(password));

			var request = factory.GetPassStrengthRequest(password);

			// Passes RequestStrategy.Forking3 explicitly, unlike the calls here that rely on the
			// sender's default strategy.
			return sender.SendAsync<GetPassStrengthResponse>(request, RequestStrategy.Forking3, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException">authByPassRequest is null.</exception>
		public async Task<OperationResult<string>> AuthByPassAsync(AuthByPassRequest authByPassRequest, TimeSpan? timeout = null)
		{
			// Same reduction as the approve wrappers: only the session id is kept from
			// AuthByPassAsync2's result.
			var operationResult = await AuthByPassAsync2(authByPassRequest, timeout).ConfigureAwait(false);

			return GetSessionIdIfSuccessful(operationResult);
		}

		/// <exception cref="ArgumentNullException">authByPassRequest is null.</exception>
		public async Task<OperationResult<SessionResponse>> AuthByPassAsync2(AuthByPassRequest authByPassRequest, TimeSpan? timeout = null)
		{
			if (authByPassRequest == null)
				throw new ArgumentNullException(nameof(authByPassRequest));

			var request = factory.AuthByPassRequest(authByPassRequest);

			// The result is returned exactly as received. No mapping happens here, unlike the
			// string-returning wrapper above.
			var operationResult = await sender.SendAsync<SessionResponse>(request, RequestStrategy.Forking3, timeout: timeout, log: log).ConfigureAwait(false);

			return operationResult;
		}

		/// <summary>
		/// Авторизация пользователя по сертификату.
		/// </summary>
		public async Task<OperationResult<byte[]>> AuthByCertAsync(AuthByCertRequest authByCertRequest, TimeSpan? timeout = null)
		{
			var operationResult = await AuthByCertAsync2(authByCertRequest, timeout).ConfigureAwait(false);

			// Keeps only EncryptedKey from a successful reply. On failure the byte array is null.
			return operationResult.IsSuccessful()
				? new OperationResult<byte[]>(operationResult, operationResult.Response.EncryptedKey)
				: new OperationResult<byte[]>(operationResult, null);
		}

		/// <summary>
		/// Авторизация пользователя по сертификату.
		/// </summary>
		public Task<AuthByCertResult> AuthByCertAsync2(AuthByCertRequest authByCertRequest, TimeSpan? timeout = null)
		{
			if (authByCertRequest == null)
				throw new ArgumentNullException(nameof(authByCertRequest));

			var request = factory.AuthByCertRequest(authByCertRequest);

			// Uses the positional overload with AuthByCertResultFactory and
			// AuthByCertResponseMapper, so the result type is AuthByCertResult. In this overload
			// the log comes before the timeout.
			return sender.SendAsync(request, RequestStrategy.Forking3, AuthByCertResultFactory.Instance, AuthByCertResponseMapper.Instance, log, timeout);
		}

		public Task<OperationResult<RegisterByCertResponse>> RegisterByCertAsync(
			RegisterByCertRequest registerByCertRequest,
			TimeSpan? timeout = null)
		{
			if (registerByCertRequest == null)
				throw new ArgumentNullException(nameof(registerByCertRequest));

			var request = factory.RegisterByCertRequest(registerByCertRequest);

			// Builds the same request as RegisterByCertAsync2 but sends it with the default
			// strategy and generic deserialization into RegisterByCertResponse.
			return sender.SendAsync<RegisterByCertResponse>(request, timeout: timeout, log: log);
		}

		public Task<RegisterByCertResult> RegisterByCertAsync2(
			RegisterByCertRequest registerByCertRequest,
			TimeSpan? timeout = null)
		{
			if (registerByCertRequest == null)
				throw new ArgumentNullException(nameof(registerByCertRequest));

			var request = factory.RegisterByCertRequest(registerByCertRequest);

			// Uses RequestStrategy.Sequential2 with the register-specific result factory and
			// mapper, producing a RegisterByCertResult instead of a generic OperationResult.
			return sender.SendAsync(request, RequestStrategy.Sequential2, RegisterByCertResultFactory.Instance,
				RegisterByCertResponseMapper.Instance, log, timeout);
		}

		public async Task<OperationResult<AuthByCertResponse>> AuthByUntrustedCertAsync(
			AuthByUntrustedCertRequest authByCertRequest,
			TimeSpan? timeout = null)
		{
			if (authByCertRequest == null)
				throw new ArgumentNullException(nameof(authByCertRequest));

			var request = factory.AuthByUntrustedCertRequest(authByCertRequest);

			// Sent exactly as AuthByUntrustedCertAsync2 sends it, with Forking3 and the cert
			// result factory and mapper, then awaited.
			var result = await sender.SendAsync(request, RequestStrategy.Forking3,
				AuthByCertResultFactory.Instance, AuthByCertResponseMapper.Instance, log, timeout).ConfigureAwait(false);

			// Unlike AuthByCertAsync, a success returns the whole AuthByCertResponse rather than
			// only its key. A failure returns null.
			return result.IsSuccessful()
				? new OperationResult<AuthByCertResponse>(result, result.Response)
				: new OperationResult<AuthByCertResponse>(result, null);
		}

		public Task<AuthByCertResult> AuthByUntrustedCertAsync2(
			AuthByUntrustedCertRequest authByCertRequest,
			TimeSpan? timeout = null)
		{
			if (authByCertRequest == null)
				throw new ArgumentNullException(nameof(authByCertRequest));

			var request = factory.AuthByUntrustedCertRequest(authByCertRequest);

			return sender.SendAsync(request, RequestStrategy.Forking3, AuthByCertResultFactory.Instance,
				AuthByCertResponseMapper.Instance, log, timeout);
		}

		/// <exception cref="ArgumentNullException">approveCertRequest is null.</exception>
		public async Task<OperationResult<string>> ApproveCertAsync(ApproveCertRequest approveCertRequest, TimeSpan? timeout = null)
		{
			var operationResult = await ApproveCertAsync2(approveCertRequest, timeout).ConfigureAwait(false);

			return GetSessionIdIfSuccessful(operationResult);
		}

		/// <exception cref="ArgumentNullException">approveCertRequest is null.</exception>
		public Task<OperationResult<SessionResponse>> ApproveCertAsync2(ApproveCertRequest approveCertRequest, TimeSpan? timeout = null)
		{
			if (approveCertRequest == null)
				throw new ArgumentNullException(nameof(approveCertRequest));

			var request = factory.ApproveCertRequest(approveCertRequest);

			return sender.SendAsync<SessionResponse>(request, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException">authByPhoneRequest is null.</exception>
		public Task<OperationResult> AuthByPhoneAsync(AuthByPhoneRequest authByPhoneRequest, TimeSpan? timeout = null)
		{
			if (authByPhoneRequest == null)
				throw new ArgumentNullException(nameof(authByPhoneRequest));

			var request = factory.AuthByPhoneRequest(authByPhoneRequest);

			return sender.SendAsync(request, log: log, timeout: timeout);
		}

		/// <exception cref="ArgumentNullException">approvePhoneRequest is null.</exception>
		public async Task<OperationResult<string>> ApprovePhoneAsync(ApprovePhoneRequest approvePhoneRequest, TimeSpan? timeout = null)
		{
			// Reduces ApprovePhoneAsync2's SessionResponse to its session id through the shared
			// helper.
			var result =
				await ApprovePhoneAsync2(approvePhoneRequest, timeout).ConfigureAwait(false);

			return GetSessionIdIfSuccessful(result);
		}

		public Task<OperationResult> AuthByUnconfirmedPhoneAsync(
			DataModel.Auth.AuthByUnconfirmedPhoneRequest request,
			TimeSpan? timeout = null)
		{
			// Uses the factory's AuthByPhoneRequest overload that takes the unconfirmed-phone
			// request type.
			var portalRequest = factory.AuthByPhoneRequest(request);
			// Sends through Strategy.SingleReplica and passes log and timeout positionally, unlike
			// the named-argument calls around it.
			return sender.SendAsync(portalRequest, Strategy.SingleReplica, log, timeout);
		}

		public Task<OperationResult<SessionResponse>> ApproveUnconfirmedPhoneAsync(
			DataModel.Auth.ApproveUnconfirmedPhoneRequest request,
			TimeSpan? timeout = null)
		{
			var portalRequest = factory.ApprovePhoneRequest(request);
			// Approval of an unconfirmed phone uses Forking3, whereas ApprovePhoneAsync2 sends
			// with the default strategy.
			return sender.SendAsync<SessionResponse>(portalRequest, RequestStrategy.Forking3, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException">approvePhoneRequest is null.</exception>
		public Task<OperationResult<SessionResponse>> ApprovePhoneAsync2(ApprovePhoneRequest approvePhoneRequest, TimeSpan? timeout = null)
		{
			if (approvePhoneRequest == null)
				throw new ArgumentNullException(nameof(approvePhoneRequest));

			var request = factory.ApprovePhoneRequest(approvePhoneRequest);

			return sender.SendAsync<SessionResponse>(request, timeout: timeout, log: log);
		}

		public async Task<OperationResult<string>> AuthByIpAsync(string sessionId, string ipAddress, TimeSpan? timeout = null)
		{
			// Builds the request from the two strings and leaves RefreshToken unset, so the
			// factory receives that property's default value.
			var sessionResult = await AuthByIpAsync2(new AuthByIpRequest { SessionId = sessionId, IpAddress = ipAddress }, timeout).ConfigureAwait(false);

			return GetSessionIdIfSuccessful(sessionResult);
		}

		public Task<OperationResult<SessionResponse>> AuthByIpAsync2(AuthByIpRequest authByIpRequest, TimeSpan? timeout = null)
		{
			// Both SessionId and IpAddress must be non-empty. The messages are the literal
			// lower-case names rather than nameof values.
			if (string.IsNullOrEmpty(authByIpRequest.SessionId))
				throw new ArgumentException("sessionId");

			if (string.IsNullOrEmpty(authByIpRequest.IpAddress))
				throw new ArgumentException("ipAddress");

			// The factory takes the three fields separately. RefreshToken is not checked, so it
			// may be empty or unset.
			var request = factory.AuthByIpRequest(authByIpRequest.SessionId, authByIpRequest.RefreshToken, authByIpRequest.IpAddress);

			return sender.SendAsync<SessionResponse>(request, RequestStrategy.Forking3, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException">authByEmailRequest is null.</exception>
		public Task<OperationResult> AuthByEmailAsync(AuthByEmailRequest authByEmailRequest, TimeSpan? timeout = null)
		{
			if (authByEmailRequest == null)
				throw new ArgumentNullException(nameof(authByEmailRequest));

			var request = factory.AuthByEmailRequest(authByEmailRequest);

			return sender.SendAsync(request, timeout: timeout, log: log);
		}
		/// <summary>
		/// Поставить задачу на авторизацию по непроверенному e-mail.
		/// </summary>
		/// <param name="request">Подробнее: <see cref="AuthByUnconfirmedEmailRequest"/></param>
		public Task<OperationResult> AuthByUnconfirmedEmail(AuthByUnconfirmedEmailRequest request, TimeSpan? timeout = null)
		{
			if (request == null)
				throw new ArgumentNullException(nameof(request));
			// Calls the same factory method name as AuthByEmailAsync, through the overload for the
			// unconfirmed request type.
			var portalRequest = factory.AuthByEmailRequest(request);
			return sender.SendAsync(portalRequest, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException">approveEmailRequest is null.</exception>
		public async Task<OperationResult<string>> ApproveEmailAsync(ApproveEmailRequest approveEmailRequest, TimeSpan? timeout = null)
		{
			var operationResult = await ApproveEmailAsync2(approveEmailRequest, timeout).ConfigureAwait(false);

			return GetSessionIdIfSuccessful(operationResult);
		}

		/// <summary>
		/// Подтвердить задачу на авторизацию по непроверенному e-mail.
		/// </summary>
		/// <param name="request">Подробнее: <see cref="ApproveUnconfirmedEmailRequest"/></param>
		public Task<OperationResult<SessionResponse>> ApproveUnconfirmedEmail(ApproveUnconfirmedEmailRequest request, TimeSpan? timeout = null)
		{
			if (request == null)
				throw new ArgumentNullException(nameof(request));
			// Uses the ApproveEmailRequest factory overload for the unconfirmed type and returns
			// the SessionResponse as received.
			var portalRequest = factory.ApproveEmailRequest(request);
			return sender.SendAsync<SessionResponse>(portalRequest, timeout: timeout, log: log);
		}
		/// <exception cref="ArgumentNullException">approveEmailRequest is null.</exception>
		public Task<OperationResult<SessionResponse>> ApproveEmailAsync2(ApproveEmailRequest approveEmailRequest, TimeSpan? timeout = null)
		{
			if (approveEmailRequest == null)
				throw new ArgumentNullException(nameof(approveEmailRequest));

			var request = factory.ApproveEmailRequest(approveEmailRequest);

			return sender.SendAsync<SessionResponse>(request, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException">authByTrusterRequest is null.</exception>
		/// <remarks>Return JWT token for truster service target user.</remarks>
		public Task<OperationResult<string>> AuthByTrusterAsync(AuthByTrusterRequest authByTrusterRequest, TimeSpan? timeout = null)
		{
			// Delegates with a null session id, which the full overload passes on to the factory.
			return AuthByTrusterAsync(authByTrusterRequest, null, timeout);
		}

		/// <exception cref="ArgumentNullException">authByTrusterRequest is null.</exception>
		/// <remarks>Return JWT token for truster service target user.</remarks>
		public async Task<OperationResult<string>> AuthByTrusterAsync(AuthByTrusterRequest authByTrusterRequest, string sessionId, TimeSpan? timeout = null)
		{
			if (authByTrusterRequest == null)
				throw new ArgumentNullException(nameof(authByTrusterRequest));

			var request = factory.AuthByTrusterRequest(authByTrusterRequest, sessionId);

			var response = await sender.SendAsync<AuthByTrusterResponse>(request, timeout: timeout, log: log).ConfigureAwait(false);

			// Only Key is kept from a successful reply. On failure the string is null.
			return response.IsSuccessful()
				? new OperationResult<string>(response, response.Response.Key)
				: new OperationResult<string>(response, null);
		}

		public Task<OperationResult<SessionResponse>> AuthByTrustedJwt(string token, TimeSpan? timeout = null)
		{
			if (token == null)
				throw new ArgumentNullException(nameof(token));
			// A fresh GUID string is supplied as the factory's second argument, so every call
			// carries a different value.
			var request = factory.AuthByTrustedJwtRequest(new AuthByTrustedJwtRequest {Token = token},
				Guid.NewGuid().ToString());
			// Sent with Forking3, and the reply is deserialized into SessionResponse.
			return sender.SendAsync<SessionResponse>(request, RequestStrategy.Forking3,
				timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException">approveTrusterRequest is null.</exception>
		public async Task<OperationResult<string>> ApproveTrusterAsync(ApproveTrusterRequest approveTrusterRequest, TimeSpan? timeout = null)
		{
			var operationResult = await ApproveTrusterAsync2(approveTrusterRequest, timeout).ConfigureAwait(false);

			return GetSessionIdIfSuccessful(operationResult);
		}

		/// <exception cref="ArgumentNullException">approveTrusterRequest is null.</exception>
		public Task<OperationResult<SessionResponse>> ApproveTrusterAsync2(ApproveTrusterRequest approveTrusterRequest, TimeSpan? timeout = null)
		{
			if (approveTrusterRequest == null)
				throw new ArgumentNullException(nameof(approveTrusterRequest));

			var request = factory.ApproveTrusterRequest(approveTrusterRequest);

			return sender.SendAsync<SessionResponse>(request, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException">sessionId is null or empty.</exception>
		public Task<OperationResult<SessionState>> GetSessionStateAsync(string sessionId, TimeSpan? timeout = null)
		{
			// Passed through unchanged. Any validation and exceptions come from the sessions
			// client.
			return sessionsClient.GetSessionStateAsync(sessionId, timeout);
		}

		/// <exception cref="ArgumentNullException">sessionId is null or empty.</exception>
		public Task<OperationResult<SessionStateWithRequisites>> GetExtendedSessionStateAsync(string sessionId,
			TimeSpan? timeout = null)
		{
			return sessionsClient.GetSessionWithRequisitesAsync(sessionId, timeout);
		}

		/// <exception cref="ArgumentNullException">sessionId is null or empty.</exception>
		public Task<OperationResult<int>> GetSessionsCountAsync(string sessionId, TimeSpan? timeout = null)
		{
			// This overload has no exclusions, so it passes null excludeTypes.
			return sessionsClient.GetSessionsCountAsync(sessionId, null, timeout);
		}

		public Task<OperationResult<int>> GetSessionsCountAsync(string sessionsId, IList<string> excludeTypes, TimeSpan? timeout = null)
		{
			return sessionsClient.GetSessionsCountAsync(sessionsId, excludeTypes, timeout);
		}

		/// <exception cref="ArgumentNullException">request is null.</exception>
		public Task<OperationResult> PatchSessionRequisitesAsync(PatchSessionRequisitesRequest request, TimeSpan? timeout = null)
		{
			return sessionsClient.PatchSessionRequisitesAsync(request, timeout);
		}

		/// <exception cref="ArgumentNullException">sessionID is null or empty.</exception>
		public Task<OperationResult> DeleteSessionAsync(string sessionId, TimeSpan? timeout = null)
		{
			return sessionsClient.DeleteSessionAsync(sessionId, timeout);
		}

		/// <exception cref="ArgumentNullException">sessionID is null or empty.</exception>
		public Task<OperationResult> DeleteAllSessionsAsync(
			string sessionId, 
			bool exceptMe, 
			TimeSpan? timeout = null)
		{
			// The session-id overload without exclusions passes null excludeTypes, mirroring
			// GetSessionsCountAsync.
			return sessionsClient.DeleteAllSessionsAsync(sessionId, exceptMe, null, timeout);
		}

		public Task<OperationResult> DeleteAllSessionsAsync(
			string sessionId,
			bool exceptMe,
			IList<string> excludeTypes,
			TimeSpan? timeout = null)
		{
			return sessionsClient.DeleteAllSessionsAsync(sessionId, exceptMe, excludeTypes, timeout);
		}

		public Task<OperationResult> DeleteAllSessionsAsync(Guid userId, TimeSpan? timeout = null, string givenSid = null)
		{
			// Argument order differs from this method's signature: the sessions client takes
			// givenSid before excludeTypes and timeout, and null stands for no exclusions.
			return sessionsClient.DeleteAllSessionsAsync(userId, givenSid, null, timeout);
		}

		public Task<OperationResult> DeleteAllSessionsAsync(Guid userId, 
			IList<string> excludeTypes, 
			string givenSid = null,
			TimeSpan? timeout = null)
		{
			// Same reordering as the overload above, with the caller's excludeTypes passed
			// through.
			return sessionsClient.DeleteAllSessionsAsync(userId, givenSid, excludeTypes, timeout);
		}

		public Task<OperationResult> BatchDeleteSessionsAsync(BatchDeleteSessionsRequest batchDeleteSessionsRequest, TimeSpan? timeout = null)
		{
			return sessionsClient.BatchDeleteSessionsAsync(batchDeleteSessionsRequest, timeout);
		}

		public Task<OperationResult<SessionResponse>> RefreshSession(RefreshSessionRequest refreshSessionRequest, TimeSpan? timeout = null)
		{
			return sessionsClient.RefreshSession(refreshSessionRequest, timeout);
		}

		public Task<OperationResult> SetPassword(Guid userId, string password, string sessionId = null, string oldPassword = null,
			TimeSpan? timeout = null)
		{
			// Only the new password is checked. oldPassword may be null and is sent as is inside
			// SetPasswordRequest.
			if (string.IsNullOrEmpty(password))
				throw new ArgumentException(nameof(password));

			var setPasswordRequest = new SetPasswordRequest
			{
				Password = password,
				OldPassword = oldPassword
			};

			var request = factory.SetPasswordRequest(userId, sessionId, setPasswordRequest);

			// Uses Forking2 with OperationResultFactory and SetPasswordResponseMapper, so that
			// mapper interprets the reply.
			return sender.SendAsync(request, RequestStrategy.Forking2, OperationResultFactory.Instance,
				SetPasswordResponseMapper.Instance, log, timeout);
		}

		public Task<OperationResult> DeletePassword(Guid userId, string sessionId = null, TimeSpan? timeout = null)
		{
			// No argument checks: userId and the optional sessionId go straight to the factory,
			// and the request is sent with Forking3.
			var request = factory.DeletePasswordRequest(userId, sessionId);
			return sender.SendAsync(request, RequestStrategy.Forking3, log: log, timeout: timeout);
		}

		public Task<OperationResult<SessionState>> GetSecondFactorSessionState(string sessionId, string ipAddress, TimeSpan? timeout = null)
		{
			// Passed through unchanged. The second-factor state comes from the sessions cluster,
			// not the auth sender.
			return sessionsClient.GetSecondFactorSessionState(sessionId, ipAddress, timeout);
		}

		public Task<OperationResult<DelegatedAuthResponse>> AuthDelegated(string login, TimeSpan? timeout = null)
		{
			// Uses IsNullOrWhiteSpace, so a login made only of spaces is rejected along with null
			// or empty.
			if (string.IsNullOrWhiteSpace(login))
				throw new ArgumentException(nameof(login));

			// Wraps the login and then follows the same path as the AuthDelegatedRequest overload:
			// the same factory method with Forking3.
			var request = factory.AuthDelegatedRequest(new AuthDelegatedRequest { Login = login });

			return sender.SendAsync<DelegatedAuthResponse>(
				request,
				RequestStrategy.Forking3,
				timeout: timeout,
				log: log);
		}

		public Task<OperationResult> PhoneCheckAsync(PhoneCheckRequest request, TimeSpan? timeout = null)
		{
			// A whitespace-only phone fails too. The exception names request as its parameter.
			if (string.IsNullOrWhiteSpace(request.Phone))
				throw new ArgumentException($"{nameof(PhoneCheckRequest)}.{nameof(PhoneCheckRequest.Phone)} should contain phone number", nameof(request));

			var query = factory.PhoneCheckRequest(request);

			return sender.SendAsync(
				query,
				RequestStrategy.Forking3,
				timeout: timeout,
				log: log);
		}

		public Task<OperationResult> PhoneApproveAsync(PhoneApproveRequest request, TimeSpan? timeout = null)
		{
			// Phone is checked before Code, so a request missing both reports the phone.
			if (string.IsNullOrWhiteSpace(request.Phone))
				throw new ArgumentException($"{nameof(PhoneCheckRequest)}.{nameof(PhoneCheckRequest.Phone)} should contain phone number", nameof(request));

			if (string.IsNullOrWhiteSpace(request.Code))
				throw new ArgumentException($"{nameof(PhoneCheckRequest)}.{nameof(PhoneApproveRequest.Code)} should contain code from sms", nameof(request));

			var query = factory.PhoneApproveRequest(request);

			return sender.SendAsync(
				query,
				timeout: timeout,
				log: log);
		}

		public Task<OperationResult<DelegatedAuthResponse>> AuthDelegated(AuthDelegatedRequest authRequest, TimeSpan? timeout = null)
		{
			// Unlike the login overload, this overload does no validation of its own before
			// building the request.
			var request = factory.AuthDelegatedRequest(authRequest);

			return sender.SendAsync<DelegatedAuthResponse>(
				request,
				RequestStrategy.Forking3,
				timeout: timeout,
				log: log);
		}

		public Task<OperationResult<DelegatedRegisterResponse>> RegisterDelegated(DelegatedRegisterRequest registerRequest, TimeSpan? timeout = null)
		{
			// Sent with the default strategy and deserialized into DelegatedRegisterResponse.
			var request = factory.RegisterDelegatedRequest(registerRequest);

			return sender.SendAsync<DelegatedRegisterResponse>(
				request,
				timeout: timeout,
				log: log);
		}

        public Task<AuthByTotpResult> AuthByTotp(AuthByTotpRequest request, TimeSpan? timeout = null)
        {
			if (request == null)
				throw new ArgumentNullException(nameof(request));

			var authByTotpRequest = factory.AuthByTotpRequest(request);

			// Uses Forking2 with the TOTP-specific result factory and mapper, yielding an
			// AuthByTotpResult.
			return sender.SendAsync(
				authByTotpRequest,
				RequestStrategy.Forking2,
				AuthByTotpResultFactory.Instance,
				AuthByTotpResponseMapper.Instance,
				log,
				timeout);
		}

		/// <exception cref="ArgumentNullException">request is null.</exception>
		public Task<OperationResult<GetPushMessageResponse>> GetPushMessage(GetPushMessageRequest request, TimeSpan? timeout = null)
		{
			if (request == null)
				throw new ArgumentNullException(nameof(request));

			var portalRequest = factory.GetPushMessageRequest(request);

			// Reading a push message forks with Forking3, while posting one below uses the default
			// strategy.
			return sender.SendAsync<GetPushMessageResponse>(portalRequest, RequestStrategy.Forking3, timeout: timeout, log: log);
		}

		/// <exception cref="ArgumentNullException">request is null.</exception>
		public Task<OperationResult<PostPushMessageResponse>> PostPushMessage(PostPushMessageRequest request, TimeSpan? timeout = null)
		{
			if (request == null)
				throw new ArgumentNullException(nameof(request));

			var portalRequest = factory.PostPushMessageRequest(request);

			return sender.SendAsync<PostPushMessageResponse>(
				portalRequest, timeout: timeout, log: log);
		}

		/// <exception cref="System.ArgumentNullException">request is null.</exception>
		public Task<OperationResult<CreateAuthCodeResponse>> CreateAuthCodeAsync(
			CreateAuthCodeRequest request,
			TimeSpan? timeout = null)
		{
			if (request == null)
				throw new ArgumentNullException(nameof(request));

			// The request is built inline and sent with the default strategy.
			return sender.SendAsync<CreateAuthCodeResponse>(
				factory.CreateAuthCodeRequest(request),
				timeout: timeout,
				log: log);
		}

		/// <exception cref="System.ArgumentNullException">request is null.</exception>
		public Task<OperationResult<ResolveAuthCodeResponse>> ResolveAuthCodeAsync(
			ResolveAuthCodeRequest request,
			TimeSpan? timeout = null)
		{
			if (request == null)
				throw new ArgumentNullException(nameof(request));

			// Gets a fresh GUID string as the factory's second argument and is sent with Forking2.
			return sender.SendAsync<ResolveAuthCodeResponse>(
				factory.ResolveAuthCodeRequest(request, Guid.NewGuid().ToString()),
				RequestStrategy.Forking2,
				timeout: timeout,
				log: log);
		}

		#endregion

		#region Memebers

		/// <summary>
		/// Shared by every string-returning wrapper: it returns the session id on success and null
		/// on failure. Example: a successful AuthByPassAsync2 result whose Sid is set becomes an
		/// OperationResult&lt;string&gt; holding that Sid.
		/// </summary>
		private static OperationResult<string> GetSessionIdIfSuccessful(OperationResult<SessionResponse> result)
		{
			return result.IsSuccessful()
				? new OperationResult<string>(result, result.Response.Sid)
				: new OperationResult<string>(result, null);
		}

		#endregion
	}
}
