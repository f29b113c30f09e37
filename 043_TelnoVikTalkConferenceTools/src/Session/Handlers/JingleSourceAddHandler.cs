/*
 * Handles Jingle source-add IQs. It converts the payload into per-media source data and a second
 * source set taken from the message JSON, then hands both to the peer connection manager. It
 * acknowledges the IQ with an empty result and finally logs which media types gained ssrc lines or
 * groups.
 */
using Microsoft.Extensions.Logging;
using SharpXMPP.XMPP;
using SharpXMPP.XMPP.Client;
using SharpXMPP.XMPP.Client.Elements;
using TelnoVik.Talk.ConferenceTools.Session.CustomStanza;
using TelnoVik.Talk.ConferenceTools.SDP;
using System.Xml.Linq;
using SharpXMPP;

namespace TelnoVik.Talk.ConferenceTools.Session.Handlers
{
    public class JingleSourceAddHandler : PayloadHandler
    {
        private readonly RTCPeerConnectionManager _rtcPeerConnectionManager;
        private readonly ILogger _logger;

        public JingleSourceAddHandler(
            RTCPeerConnectionManager rtcPeerConnectionManager,
            ILogger logger)
        {
            _logger = logger;
            _rtcPeerConnectionManager = rtcPeerConnectionManager;
        }

        public override bool Handle(XmppConnection sender, XMPPIq element)
        {
            var jingle = Stanza.Parse<CustomStanza.Jingle>(element.Elements().FirstOrDefault());

            // This check also covers an IQ with no child element, where jingle is null; in that
            // case the method returns false and sends no reply.
            if (jingle?.Action != "source-add")
            {
                return false;
            }

            var sourceInfos = SDPConverter.BuildSourcesByMedia(jingle);
            var messageJsonSources = SDPConverter.EnrichFromMessageJson(jingle);

            _rtcPeerConnectionManager.ProcessAddSources(sourceInfos, messageJsonSources);
            var result = element.Reply();
            // Strips all child nodes so the result IQ carries no payload. The result is sent only
            // after ProcessAddSources returns.
            result.RemoveNodes();
            sender.Send(result);

            var contentNames = sourceInfos
                .Where(x => x.Value.SsrcLines.Any() || x.Value.SsrcGroups.Any())
                .Select(x => x.Key);
            _logger.LogInformation("Добавлены новые исчточники для медиа типов: {mediaTypes}", String.Join(", ", contentNames));

            return true;
        }
    }
}
