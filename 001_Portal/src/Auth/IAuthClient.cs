/*
 * Declares the auth service calls: registration, sign-in by password, certificate, phone, email,
 * IP, truster, JWT and TOTP, session reads, refresh and deletion, password changes, push messages
 * and auth codes. Several flows pair a start call with an Approve call. Many calls exist twice, a
 * plain form and a form suffixed 2 that returns a different type, often SessionResponse instead of
 * string. Four calls return their own result types instead of OperationResult: AuthByCertAsync2,
 * RegisterByCertAsync2, AuthByUntrustedCertAsync2 and AuthByTotp.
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
    public interface IAuthClient
    {
        /// <summary>
        /// Returns no payload; the matching ApproveUserRegisterAsync calls take an
        /// ApproveEmailRequest, the same type that ApproveEmailAsync takes.
        /// </summary>
        Task<OperationResult> UserRegisterAsync(UserRegisterRequest userRegisterRequest, TimeSpan? timeout = null);
        Task<OperationResult> UserRegisterByPhoneAsync(UserRegisterByPhoneRequest userRegisterByPhoneRequest, TimeSpan? timeout = null);
        /// <summary>
        /// Takes an ApprovePhoneRequest, the same type as ApprovePhoneAsync and ApprovePhoneAsync2,
        /// and returns a SessionResponse.
        /// </summary>
        Task<OperationResult<SessionResponse>> ApproveRegisterByPhoneAsync(ApprovePhoneRequest approvePhoneRequest, TimeSpan? timeout = null);
        /// <summary>
        /// The plain form returns a string and the 2 form a SessionResponse from the same request;
        /// the other plain/2 pairs follow this split too.
        /// </summary>
        Task<OperationResult<string>> ApproveUserRegisterAsync( ApproveEmailRequest approveEmailRequest, TimeSpan? timeout = null);
        Task<OperationResult<SessionResponse>> ApproveUserRegisterAsync2( ApproveEmailRequest approveEmailRequest, TimeSpan? timeout = null);
        /// <summary>
        /// The only registration call with a sessionId parameter; it defaults to null and comes
        /// before timeout, so positional callers pass it second.
        /// </summary>
        Task<OperationResult> UserRegisterTrustedAsync( UserRegisterTrustedRequest userRegisterTrustedRequest, string sessionId = null, TimeSpan? timeout = null);
        Task<OperationResult> RegisterExternalServiceIdAsync(RegisterExternalServiceIdRequest registerRequest, TimeSpan? timeout = null);
        /// <summary>
        /// The password is passed as a bare string; the two forms differ only in result type,
        /// PasswordStrengthLevel or GetPassStrengthResponse.
        /// </summary>
        Task<OperationResult<PasswordStrengthLevel>> GetPassStrengthAsync( string password, TimeSpan? timeout = null);
        Task<OperationResult<GetPassStrengthResponse>> GetPassStrengthAsync2(string password, TimeSpan? timeout = null);
        Task<OperationResult<string>> AuthByPassAsync(AuthByPassRequest authByPassRequest, TimeSpan? timeout = null);
        Task<OperationResult<SessionResponse>> AuthByPassAsync2(AuthByPassRequest authByPassRequest, TimeSpan? timeout = null);
        /// <summary>
        /// The plain form returns raw bytes inside OperationResult, while the 2 form returns
        /// AuthByCertResult without an OperationResult wrapper, so switching forms changes how
        /// callers read the outcome.
        /// </summary>
        Task<OperationResult<byte[]>> AuthByCertAsync(AuthByCertRequest authByCertRequest, TimeSpan? timeout = null);
        Task<AuthByCertResult> AuthByCertAsync2(AuthByCertRequest authByCertRequest, TimeSpan? timeout = null);
        Task<OperationResult<RegisterByCertResponse>> RegisterByCertAsync( RegisterByCertRequest registerByCertRequest, TimeSpan? timeout = null);
        Task<RegisterByCertResult> RegisterByCertAsync2( RegisterByCertRequest registerByCertRequest, TimeSpan? timeout = null);
        /// <summary>
        /// Its 2 form returns AuthByCertResult, the same type as AuthByCertAsync2, so results from
        /// trusted and untrusted certificates can be handled by one code path.
        /// </summary>
        Task<OperationResult<AuthByCertResponse>> AuthByUntrustedCertAsync( AuthByUntrustedCertRequest authByCertRequest, TimeSpan? timeout = null);
        Task<AuthByCertResult> AuthByUntrustedCertAsync2( AuthByUntrustedCertRequest authByCertRequest, TimeSpan? timeout = null);
        Task<OperationResult<string>> ApproveCertAsync(ApproveCertRequest approveCertRequest, TimeSpan? timeout = null);
        Task<OperationResult<SessionResponse>> ApproveCertAsync2(ApproveCertRequest approveCertRequest, TimeSpan? timeout = null);
        Task<OperationResult> AuthByPhoneAsync(AuthByPhoneRequest authByPhoneRequest, TimeSpan? timeout = null);
        Task<OperationResult<string>> ApprovePhoneAsync(ApprovePhoneRequest approvePhoneRequest, TimeSpan? timeout = null);
        /// <summary>
        /// DataModel.Auth resolves to Portal.DataModel.Auth from inside Portal.Auth; the qualifier
        /// fixes which request type is meant, where a bare name would be left to the using
        /// directives.
        /// </summary>
        Task<OperationResult> AuthByUnconfirmedPhoneAsync( DataModel.Auth.AuthByUnconfirmedPhoneRequest request, TimeSpan? timeout = null);
        Task<OperationResult<SessionResponse>> ApproveUnconfirmedPhoneAsync( DataModel.Auth.ApproveUnconfirmedPhoneRequest request, TimeSpan? timeout = null);
        Task<OperationResult<SessionResponse>> ApprovePhoneAsync2(ApprovePhoneRequest approvePhoneRequest, TimeSpan? timeout = null);
        /// <summary>
        /// The only plain/2 pair whose arguments differ: this form takes sessionId and ipAddress as
        /// strings, while AuthByIpAsync2 takes an AuthByIpRequest.
        /// </summary>
        Task<OperationResult<string>> AuthByIpAsync(string sessionId, string ipAddress, TimeSpan? timeout = null);
        Task<OperationResult<SessionResponse>> AuthByIpAsync2(AuthByIpRequest authByIpRequest, TimeSpan? timeout = null);
        Task<OperationResult> AuthByEmailAsync(AuthByEmailRequest authByEmailRequest, TimeSpan? timeout = null);
        Task<OperationResult> AuthByUnconfirmedEmail(AuthByUnconfirmedEmailRequest request, TimeSpan? timeout = null);
        Task<OperationResult<string>> ApproveEmailAsync(ApproveEmailRequest approveEmailRequest, TimeSpan? timeout = null);
        Task<OperationResult<SessionResponse>> ApproveUnconfirmedEmail(ApproveUnconfirmedEmailRequest request, TimeSpan? timeout = null);
        Task<OperationResult<SessionResponse>> ApproveEmailAsync2(ApproveEmailRequest approveEmailRequest, TimeSpan? timeout = null);
        /// <summary>
        /// This overload has no sessionId; the next one requires it before timeout.
        /// </summary>
        Task<OperationResult<string>> AuthByTrusterAsync(AuthByTrusterRequest authByTrusterRequest, TimeSpan? timeout = null);
        Task<OperationResult<string>> AuthByTrusterAsync(AuthByTrusterRequest authByTrusterRequest, string sessionId, TimeSpan? timeout = null);
        /// <summary>
        /// Takes the raw token string, with no request object.
        /// </summary>
        Task<OperationResult<SessionResponse>> AuthByTrustedJwt(string token, TimeSpan? timeout = null);
        Task<OperationResult<string>> ApproveTrusterAsync(ApproveTrusterRequest approveTrusterRequest, TimeSpan? timeout = null);
        Task<OperationResult<SessionResponse>> ApproveTrusterAsync2(ApproveTrusterRequest approveTrusterRequest, TimeSpan? timeout = null);
        Task<OperationResult<SessionState>> GetSessionStateAsync(string sessionId, TimeSpan? timeout = null);
        Task<OperationResult<SessionStateWithRequisites>> GetExtendedSessionStateAsync(string sessionId, TimeSpan? timeout = null);
        Task<OperationResult<int>> GetSessionsCountAsync(string sessionId, TimeSpan? timeout = null);
        /// <summary>
        /// Adds excludeTypes to the count; the session parameter here is named sessionsId, not
        /// sessionId, which matters for callers that use named arguments.
        /// </summary>
        Task<OperationResult<int>> GetSessionsCountAsync(string sessionsId, IList<string> excludeTypes, TimeSpan? timeout = null);
        Task<OperationResult> PatchSessionRequisitesAsync(PatchSessionRequisitesRequest request, TimeSpan? timeout = null);
        Task<OperationResult> DeleteSessionAsync(string sessionId, TimeSpan? timeout = null);
        /// <summary>
        /// Deletes by session id; exceptMe has no default and must always be passed.
        /// </summary>
        Task<OperationResult> DeleteAllSessionsAsync( string sessionId, bool exceptMe, TimeSpan? timeout = null);
        Task<OperationResult> DeleteAllSessionsAsync( string sessionId, bool exceptMe, IList<string> excludeTypes, TimeSpan? timeout = null);
        /// <summary>
        /// In this overload timeout comes before givenSid, while the next one puts givenSid first,
        /// so positional calls must follow each overload's order; named arguments avoid the mix-up.
        /// </summary>
        Task<OperationResult> DeleteAllSessionsAsync(Guid userId, TimeSpan? timeout = null, string givenSid = null);
        Task<OperationResult> DeleteAllSessionsAsync(Guid userId, IList<string> excludeTypes, string givenSid = null, TimeSpan? timeout = null);
        Task<OperationResult> BatchDeleteSessionsAsync(BatchDeleteSessionsRequest batchDeleteSessionsRequest, TimeSpan? timeout = null);
        Task<OperationResult<SessionResponse>> RefreshSession(RefreshSessionRequest refreshSessionRequest, TimeSpan? timeout = null);
        /// <summary>
        /// Every parameter after userId and password is optional and null by default, including
        /// oldPassword.
        /// </summary>
        Task<OperationResult> SetPassword(Guid userId, string password, string sessionId = null, string oldPassword = null, TimeSpan? timeout = null);
        Task<OperationResult> DeletePassword(Guid userId, string sessionId = null, TimeSpan? timeout = null);
        /// <summary>
        /// Takes the same sessionId and ipAddress pair as AuthByIpAsync.
        /// </summary>
        Task<OperationResult<SessionState>> GetSecondFactorSessionState(string sessionId, string ipAddress, TimeSpan? timeout = null);
        Task<OperationResult<DelegatedAuthResponse>> AuthDelegated(string login, TimeSpan? timeout = null);
        Task<OperationResult> PhoneCheckAsync(PhoneCheckRequest request, TimeSpan? timeout = null);
        Task<OperationResult> PhoneApproveAsync(PhoneApproveRequest request, TimeSpan? timeout = null);
        /// <summary>
        /// Overload of AuthDelegated that takes a request instead of a login string; both return
        /// DelegatedAuthResponse.
        /// </summary>
        Task<OperationResult<DelegatedAuthResponse>> AuthDelegated(AuthDelegatedRequest authRequest, TimeSpan? timeout = null);
        Task<OperationResult<DelegatedRegisterResponse>> RegisterDelegated(DelegatedRegisterRequest registerRequest, TimeSpan? timeout = null);
        /// <summary>
        /// Returns AuthByTotpResult directly, not wrapped in OperationResult.
        /// </summary>
        Task<AuthByTotpResult> AuthByTotp(AuthByTotpRequest request, TimeSpan? timeout = null);
        Task<OperationResult<GetPushMessageResponse>> GetPushMessage(GetPushMessageRequest request, TimeSpan? timeout = null);
        Task<OperationResult<PostPushMessageResponse>> PostPushMessage(PostPushMessageRequest request, TimeSpan? timeout = null);
        /// <summary>
        /// Pairs with ResolveAuthCodeAsync, each using its own request and response types.
        /// </summary>
        Task<OperationResult<CreateAuthCodeResponse>> CreateAuthCodeAsync( CreateAuthCodeRequest request, TimeSpan? timeout = null);
        Task<OperationResult<ResolveAuthCodeResponse>> ResolveAuthCodeAsync( ResolveAuthCodeRequest request, TimeSpan? timeout = null);
    }
}
