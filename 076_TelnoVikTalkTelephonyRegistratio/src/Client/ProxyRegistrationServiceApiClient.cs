/*
 * Wraps a RegistrationServiceApiClient that it builds itself, and forwards every call to it. For
 * incoming calls and user lookups it first checks the number against the debug prefix. When the
 * number starts with that prefix, it strips the prefix before forwarding. For incoming calls it
 * also forces the static room name. The other calls pass straight through. One SipCallDebugConfig
 * instance serves every call made on this client.
 */
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Configuration;
using TelnoVik.Talk.Telephony.RegistrationService.Domain;
using TelnoVik.Talk.Telephony.RegistrationService.Host.Domain;

namespace TelnoVik.Talk.Telephony.RegistrationService.Api.Client;

public class ProxyRegistrationServiceApiClient : IRegistrationServiceApiClient
{
    /// <summary>
    /// The inner client gets the same sender, configuration, key and auth type, so both clients
    /// reach the same service in the same way.
    /// </summary>
    public ProxyRegistrationServiceApiClient(ITalkApiSender sender, RegistrationServiceApiClientConfiguration configuration, string apiKey, AuthTokenType authTokenType, SipCallDebugConfig sipCallDebugConfig, ILogger logger)
    {
        _sipCallDebugConfig = sipCallDebugConfig;
        _logger = logger;
        _client = new RegistrationServiceApiClient(sender, configuration, apiKey, authTokenType);
    }

    public async Task<TalkApiResponse<CreateIncomingSipCallResponse>> CreateIncomingSipCall(CreateIncomingSipCallRequest request)
    {
        var toNumber = request.ToNumber;
        // The request object is changed in place, so after this call the caller's request carries
        // the stripped number and the static room name.
        if (TryUpdateNumber(toNumber, out var updatedToNumber))
        {
            var roomName = request.PredefinedRoomName ?? _sipCallDebugConfig.StaticRoomName;
            request.ToNumber = updatedToNumber;
            request.PredefinedRoomName = _sipCallDebugConfig.StaticRoomName;
            _logger.LogInformation("Для вызова подменили номер по префиксу с {sipNumber} на {updatedSipNumber}. Комнату поменяли на {updatedRoomName}", toNumber, updatedToNumber, roomName);
        }

        return await _client.CreateIncomingSipCall(request);
    }

    public async Task<TalkApiResponse<FindUserResponse>> FindUserByInnerPhone(string innerPhone)
    {
        var sipNumber = innerPhone;
        // Only the local copy of the number is replaced, and the stripped value is what goes into
        // the query.
        if (TryUpdateNumber(innerPhone, out var updatedNumber))
        {
            innerPhone = updatedNumber;
            _logger.LogInformation("Для вызова подменили номер по префиксу с {sipNumber} на {updatedSipNumber}", sipNumber, updatedNumber);
        }

        return await _client.FindUserByInnerPhone(innerPhone);
    }

    public async Task<TalkApiResponse> RegisterSipAdapter(RegisterSipAdapterRequest request)
    {
        return await _client.RegisterSipAdapter(request);
    }

    public async Task<TalkApiResponse> CreateOutgoingCall(CreateOutgoingCallRequest request)
    {
        return await _client.CreateOutgoingCall(request);
    }

    public async Task<TalkApiResponse<CallsStatuesResult>> GetStatuses(string[] talkSipCallIds)
    {
        return await _client.GetStatuses(talkSipCallIds);
    }

    public async Task<TalkApiResponse> AnswerSipCall(string talkSipCallId)
    {
        return await _client.AnswerSipCall(talkSipCallId);
    }
    
    /// <summary>
    /// Returns the inner task directly instead of awaiting it, so the result and any fault are the
    /// inner client's own.
    /// </summary>
    public Task<TalkApiResponse> CancelSipCall(string talkSipCallId)
    {
        return _client.CancelSipCall(talkSipCallId);
    }

    public Task<TalkApiResponse> RejectSipCall(string talkSipCallId)
    {
        return _client.RejectSipCall(talkSipCallId);
    }

    /// <summary>
    /// Strips the configured prefix from the front of the number. For example, with prefix "9", the
    /// number "9123" gives "123" and true, while "8123" gives null and false. A null number or a
    /// null prefix throws instead of returning false.
    /// </summary>
    private bool TryUpdateNumber(string sipNumber, out string updatedNumber)
    {
        updatedNumber = null;
        if (sipNumber.StartsWith(_sipCallDebugConfig.SipNumberPrefix))
        {
            updatedNumber = sipNumber.Substring(_sipCallDebugConfig.SipNumberPrefix.Length);
            return true;
        }

        return false;
    }

    private readonly SipCallDebugConfig _sipCallDebugConfig;
    private readonly RegistrationServiceApiClient _client;
    private readonly ILogger _logger;
}
