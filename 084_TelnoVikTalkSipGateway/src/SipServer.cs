/*
 * SIP server for the gateway, built on the shared SIP server base, that handles incoming calls.
 * For each incoming request it picks the RTP interface from the agent's local address, wraps the
 * call in an IncomingSipCall and hands it to the bridge session storage.
 */
using Microsoft.Extensions.Logging;

using SIPSorcery.SIP;

using TelnoVik.Talk.Common.WebRtc.Net;
using TelnoVik.Talk.Sip.Common.Certificate;
using TelnoVik.Talk.Sip.Common.Fork;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.Sip.Common.Telemetry;
using TelnoVik.Talk.SipGateway.Configuration;
using TelnoVik.Talk.SipGateway.Services;

namespace TelnoVik.Talk.SipGateway;

internal class SipServer(
    IBridgeSessionsStorage bridgeSessionsStorage,
    SipGatewayConfiguration sipGatewayConfiguration,
    ICertificateResolver certificateResolver,
    ISipTelemetryService sipTelemetryService,
    IDdosProtection ddosProtection,
    SipServerInstrumentation sipServerInstrumentation,
    ISipCallsTelemetryService sipCallsTelemetryService,
    IBindInterfaceResolver bindInterfaceResolver,
    ILogger<SipServerBase<SipGatewayConfiguration>> logger) : SipServerBase<SipGatewayConfiguration>(sipGatewayConfiguration, certificateResolver, sipTelemetryService, ddosProtection, sipServerInstrumentation, logger)
{
    /// <summary>
    /// Always returns null after registration; the rest of the call's handling is left to the
    /// session storage.
    /// </summary>
    protected override async Task<SipCallResult?> IncomingCallProcessor(TalkSIPUserAgent sipAgent, SIPRequest sipRequest, ILogger contextLogger)
    {
        // Both the interface address and the channel address are chosen from the agent's local IP
        // address.
        var (rtpOutInterfaceIp, rtpOutChannelIp) = bindInterfaceResolver.GetBindRtpInterface(sipAgent.LocalIpAddress);
        var incomingSipCall = new IncomingSipCall(sipAgent, sipRequest, sipCallsTelemetryService, contextLogger, null, rtpOutInterfaceIp, rtpOutChannelIp);
        await bridgeSessionsStorage.RegisterIncomingSipCall(incomingSipCall, contextLogger);
        return null;
    }
}
