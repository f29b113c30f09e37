/*
 * Settings for one UserSession: the user JID (the default applies when null), the target room, the
 * websocket endpoint, an optional action over the RTCPeerConnection, and peer-connection options.
 */
using TelnoVik.Talk.ConferenceTools.Model;

namespace TelnoVik.Talk.ConferenceTools.Session;

public class UserSessionOptions
{
    public string? JitsiUserJid { get; set; }
    public TalkRoom Room { get; set; }
    public string? WebsocketUri { get; set; }
    public Action<SIPSorcery.Net.RTCPeerConnection>? InitRtcPeerConnectionAction { get; set; }
    public RTCPeerConnectionOptions RtcPeerConnectionOptions { get; set; } = new();
}
