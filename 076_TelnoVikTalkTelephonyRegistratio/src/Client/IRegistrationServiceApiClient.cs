/*
 * Declares the calls a client makes to the registration service's telephony endpoints. These cover
 * creating incoming and outgoing SIP calls, finding a user by inner phone, registering a SIP
 * adapter, answering, cancelling and rejecting a call, and reading call statuses. Every call
 * returns a TalkApiResponse wrapper.
 */
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;

using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Telephony.RegistrationService.Domain;
using TelnoVik.Talk.Telephony.RegistrationService.Host.Domain;

namespace TelnoVik.Talk.Telephony.RegistrationService.Api.Client;

public interface IRegistrationServiceApiClient
{
    Task<TalkApiResponse<CreateIncomingSipCallResponse>> CreateIncomingSipCall(CreateIncomingSipCallRequest request);
    Task<TalkApiResponse<FindUserResponse>> FindUserByInnerPhone([FromQuery] string innerPhone);
    Task<TalkApiResponse> RegisterSipAdapter(RegisterSipAdapterRequest request);
    Task<TalkApiResponse> CreateOutgoingCall(CreateOutgoingCallRequest request);
    Task<TalkApiResponse> CancelSipCall(string talkSipCallId);
    Task<TalkApiResponse> RejectSipCall(string talkSipCallId);
    /// <summary>
    /// Asks for the statuses of several calls in one request instead of one request per call id.
    /// </summary>
    Task<TalkApiResponse<CallsStatuesResult>> GetStatuses(string[] talkSipCallIds);
    Task<TalkApiResponse> AnswerSipCall(string talkSipCallId);
}
