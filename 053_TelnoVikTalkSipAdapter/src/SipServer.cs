/*
 * Handles incoming SIP calls for the adapter on top of SipServerBase. Each request passes three
 * steps in order. First, an API key must be found. Second, when DetectLoop is on, a call whose
 * From host equals the configured PBX FromDomain is declined as a loop. Third, the call is wrapped
 * as an IncomingSipCall with metadata and registered with the conference bridge service. On either
 * early rejection, the user agent is disposed and a result carrying a SIP status code is returned.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SIPSorcery.SIP;
using TelnoVik.Talk.Sip.Common.Certificate;
using TelnoVik.Talk.Sip.Common.Extensions;
using TelnoVik.Talk.Sip.Common.Fork;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.Sip.Common.Telemetry;
using TelnoVik.Talk.SipAdapter.Configuration;
using TelnoVik.Talk.SipAdapter.Services;

namespace TelnoVik.Talk.SipAdapter;

internal class SipServer : SipServerBase<SipAdapterConfiguration>
{
    private readonly IConferenceBridgeService _conferenceBridgeService;
    private readonly IApiKeyManager _apiKeyManager;
    private readonly ISipCallsTelemetryService _sipCallsTelemetryService;

    public SipServer(
        IConferenceBridgeService conferenceBridgeService,
        SipAdapterConfiguration sipAdapterConfiguration,
        ICertificateResolver certificateResolver,
        ISipTelemetryService sipTelemetryService,
        IDdosProtection ddosProtection,
        SipServerInstrumentation sipServerInstrumentation,
        IApiKeyManager apiKeyManager,
        ISipCallsTelemetryService sipCallsTelemetryService,
        ILogger<SipServerBase<SipAdapterConfiguration>> logger)
        : base(
            sipAdapterConfiguration,
            certificateResolver,
            sipTelemetryService,
            ddosProtection,
            sipServerInstrumentation,
            logger)
    {
        _conferenceBridgeService = conferenceBridgeService;
        _apiKeyManager = apiKeyManager;
        _sipCallsTelemetryService = sipCallsTelemetryService;
    }

    protected override async Task<SipCallResult> IncomingCallProcessor(TalkSIPUserAgent sipAgent,
        SIPRequest sipRequest, ILogger contextLogger)
    {
        if (!_apiKeyManager.TryGetApiKey(sipRequest, out var apiKey))
        {
            contextLogger.LogWarning("Не задан авторизационный токен");
            sipAgent.Dispose();
            return new SipCallResult(SIPResponseStatusCodesEnum.Unauthorised, "Не авторизован");
        }

        // The loop check is skipped when the From URI host is missing or empty. The comparison
        // ignores case, so hosts that differ only in letter case count as a match.
        if (this.Configuration.DetectLoop && !string.IsNullOrEmpty(sipRequest.Header?.From?.FromURI?.Host))
        {
            if (this.Configuration.Pbx?.FromDomain?.Equals(sipRequest.Header.From.FromURI.Host, System.StringComparison.InvariantCultureIgnoreCase) == true)
            {
                contextLogger.LogWarning("Обнаружена петля");
                sipAgent.Dispose();
                return new SipCallResult(SIPResponseStatusCodesEnum.Decline, "Петля");
            }
        }

        // The room name is always read from the request, but it is passed on as RoomName only when
        // EnableIncomingCallsToSpecificRooms is set and the name is non-empty.
        var conferenceId = sipRequest.GetRoomName();
        
        var metadata = new Dictionary<string, object?>
        {
            ["ApiKey"] = apiKey
        };

        if (Configuration.EnableIncomingCallsToSpecificRooms && !string.IsNullOrEmpty(conferenceId))
            metadata["RoomName"] = conferenceId;
        var sipCall = new IncomingSipCall(
            sipAgent,
            sipRequest,
            _sipCallsTelemetryService,
            contextLogger,
            metadata
        );
        await _conferenceBridgeService.RegisterIncomingSipCall(sipCall, contextLogger);
        return null!;
    }
}
