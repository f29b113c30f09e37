/*
 * Contract for the store of SIP-to-WebRTC bridge sessions. It registers incoming SIP calls, WebRTC
 * peers and SIP and MCU watcher peers, and lists the current sessions.
 */
using TelnoVik.Talk.Sip.Common.Sip;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.SipGateway.Services;

internal interface IBridgeSessionsStorage
{
    Task RegisterIncomingSipCall(IIncomingSipCall sipCall, ILogger contextLogger);

    Task RegisterWebRtcPeer(IWebRtcPeer webRtcPeer);

    IReadOnlyList<SipToWebRtcBridgeSession> GetSessions();

    Task RegisterSipWatcher(IWebRtcPeer webRtcPeer);

    Task RegisterMcuWatcher(IWebRtcPeer webRtcPeer);
}
