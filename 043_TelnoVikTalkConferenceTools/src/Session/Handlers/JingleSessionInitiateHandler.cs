/*
 * Handles an incoming Jingle IQ whose action is session-initiate. It acknowledges the IQ with an
 * empty result and has the peer connection manager build an SDP answer from the offer. It then
 * sends a session-accept query and, when the reply arrives, lets the manager finish the accept.
 * Any other payload or action makes Handle return false.
 */
using Microsoft.Extensions.Logging;
using SharpXMPP;
using SharpXMPP.XMPP;
using SharpXMPP.XMPP.Client;
using SharpXMPP.XMPP.Client.Elements;

namespace TelnoVik.Talk.ConferenceTools.Session.Handlers;

public class JingleSessionInitiateHandler : PayloadHandler
{
    public JingleSessionInitiateHandler(RTCPeerConnectionManager rtcPeerConnectionManager, XMPPVariables xmppVariables, ILogger logger)
    {
        _rtcPeerConnectionManager = rtcPeerConnectionManager;
        _xmppVariables = xmppVariables;
        _logger = logger;
    }

    public override bool Handle(XmppConnection sender, XMPPIq element)
    {
        var payload = Stanza.Parse<CustomStanza.Jingle>(element.Elements().FirstOrDefault()!);
        // A payload that fails to parse gives null here and is also declined.
        if (payload?.Action != "session-initiate")
        {
            return false;
        }

        var result = element.Reply();
        // Clears any child content so the acknowledgement carries no payload.
        result.RemoveNodes();
        sender.Send(result);

        var sdp = _rtcPeerConnectionManager.ProcessInitSession(payload);

        try
        {
            // SignInJid is set by UserSession on sign-in, so a session-initiate before then is not
            // expected.
            var acceptSessionCommand = SessionCommands.SetSessionAccept(_xmppVariables.SignInJid!,
                    _xmppVariables.RoomJid,
                    sdp.sdp,
                    payload,
                    _rtcPeerConnectionManager.Options.ReceiveVideo,
                    _rtcPeerConnectionManager.Options.SendLocalTracks)
                ;
            sender.Query(acceptSessionCommand, async _ =>
                {
                    await _rtcPeerConnectionManager.ProcessAcceptResult();
                });
        }
        catch
        {
            // Logs the generated SDP for diagnosis, then rethrows the original exception.
            _logger.LogError("Ошибка при при обработке JingleSessionInitiate. {sdp}", sdp.sdp);
            throw;
        }

        return true;
    }

    private readonly RTCPeerConnectionManager _rtcPeerConnectionManager;
    private readonly XMPPVariables _xmppVariables;
    private readonly ILogger _logger;
}
