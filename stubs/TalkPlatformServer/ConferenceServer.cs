// Talk platform stand-in: the conference server side of one participant's connection, XMPP over WebSocket
// (RFC 7395). Anonymous login, resource bind, stream management, the focus "conference" request, the room's
// presences (the focus, the platform's own speaking participant and the participant itself), then a Jingle
// session-initiate with an audio offer (Opus, PCMU) whose one host candidate is the MediaLeg's loopback port; the
// session-accept is acknowledged and audio goes as plain RTP. Every stanza the participant sends is kept.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;

namespace TalkPlatformServer;

/// <summary>
/// Serves one participant's XMPP-over-WebSocket connection. RunAsync reads each whole WebSocket
/// message and parses it as one XML element, which it keeps in Received. It then sends the replies
/// Answer yields, in order, and stops on a close frame, a framing close, or a socket, cancellation
/// or XML error. Answer keeps the login state and sets Room from the focus conference request;
/// Presences needs that Room. Only the first join sets _nick, creates Media and sends the
/// session-initiate. SessionAccept completes with the participant's session-accept, and Dispose,
/// run once on exit, completes Ended and disposes Media.
/// </summary>
public sealed class ConferenceSession : IDisposable
{
    private static readonly XNamespace Framing = "urn:ietf:params:xml:ns:xmpp-framing";
    private static readonly XNamespace Sasl = "urn:ietf:params:xml:ns:xmpp-sasl";
    private static readonly XNamespace Bind = "urn:ietf:params:xml:ns:xmpp-bind";
    private static readonly XNamespace Client = "jabber:client";
    private static readonly XNamespace Focus = "http://jitsi.org/protocol/focus";
    private static readonly XNamespace Jingle = "urn:xmpp:jingle:1";
    private const string Streams = "http://etherx.jabber.org/streams";
    private const string Domain = "meet.jitsi";
    private const string SpeakerId = "a0a0a0a0";
    private const uint SpeakerSsrc = 1111;

    private readonly ILogger _logger;
    private readonly TaskCompletionSource<XElement> _accept = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly TaskCompletionSource _ended = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private bool _authenticated;
    private string _nick;

    public ConferenceSession(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>The MUC room the focus was asked for ("conference@muc.meet.jitsi").</summary>
    public string Room { get; private set; }

    public string BoundJid { get; } = $"{Guid.NewGuid():N}@{Domain}/talk-platform";
    public string Sid { get; } = Guid.NewGuid().ToString("N");
    public ConcurrentQueue<XElement> Received { get; } = new();

    /// <summary>The jingle element of the participant's session-accept.</summary>
    public Task<XElement> SessionAccept => _accept.Task;

    /// <summary>Completes when the participant closes the stream or the socket ends.</summary>
    public Task Ended => _ended.Task;

    /// <summary>The audio of the session, from the session-initiate on.</summary>
    public MediaLeg Media { get; private set; }

    public async Task RunAsync(WebSocket socket, CancellationToken cancellation)
    {
        var buffer = new byte[64 * 1024];
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                using var message = new MemoryStream();
                WebSocketReceiveResult result;
                do
                {
                    result = await socket.ReceiveAsync(buffer, cancellation);
                    message.Write(buffer, 0, result.Count);
                } while (!result.EndOfMessage);

                if (result.MessageType == WebSocketMessageType.Close) break;
                var element = XElement.Parse(Encoding.UTF8.GetString(message.ToArray()));
                Received.Enqueue(element);
                foreach (var answer in Answer(element))
                    await socket.SendAsync(Encoding.UTF8.GetBytes(answer), WebSocketMessageType.Text, true, cancellation);
                if (element.Name == Framing + "close") break;
            }
        }
        catch (Exception e) when (e is WebSocketException or OperationCanceledException or System.Xml.XmlException)
        {
            _logger.LogInformation("Conference connection to {room} stopped: {reason}", Room, e.Message);
        }
        finally
        {
            Dispose();
        }
    }

    private IEnumerable<string> Answer(XElement e)
    {
        if (e.Name == Framing + "open")
        {
            yield return $"<open xmlns='{Framing}' from='{Domain}' id='{Guid.NewGuid():N}' version='1.0'/>";
            yield return _authenticated
                ? $"<stream:features xmlns:stream='{Streams}'><bind xmlns='{Bind}'/><sm xmlns='urn:xmpp:sm:3'/></stream:features>"
                : $"<stream:features xmlns:stream='{Streams}'><mechanisms xmlns='{Sasl}'><mechanism>ANONYMOUS</mechanism></mechanisms></stream:features>";
        }
        else if (e.Name == Sasl + "auth")
        {
            // Any auth element is answered with success, whatever mechanism or data it carries; a
            // real XMPP server answers a mechanism it did not offer with a SASL failure.
            _authenticated = true;
            yield return $"<success xmlns='{Sasl}'/>";
        }
        else if (e.Name == XNamespace.Get("urn:xmpp:sm:3") + "enable")
        {
            yield return $"<enabled xmlns='urn:xmpp:sm:3' id='{Guid.NewGuid():N}' resume='true'/>";
        }
        else if (e.Name == Framing + "close")
        {
            yield return $"<close xmlns='{Framing}'/>";
        }
        else if (e.Name == Client + "presence")
        {
            foreach (var presence in Presences(e))
                yield return presence;
        }
        else if (e.Name == Client + "iq" && (string)e.Attribute("type") is "get" or "set")
        {
            var id = (string)e.Attribute("id");
            var jingle = e.Element(Jingle + "jingle");
            if (e.Element(Bind + "bind") != null)
            {
                yield return $"<iq xmlns='jabber:client' type='result' id='{id}'><bind xmlns='{Bind}'><jid>{BoundJid}</jid></bind></iq>";
            }
            else if (e.Element(Focus + "conference") is { } conference)
            {
                Room = (string)conference.Attribute("room");
                yield return $"<iq xmlns='jabber:client' type='result' id='{id}' from='focus.{Domain}'><conference xmlns='{Focus}' ready='true' room='{Room}'/></iq>";
            }
            else if ((string)jingle?.Attribute("action") == "session-accept")
            {
                _logger.LogInformation("Participant {jid} accepted the audio of {room}", BoundJid, Room);
                _accept.TrySetResult(jingle);
                yield return $"<iq xmlns='jabber:client' type='result' id='{id}'/>";
            }
            else
            {
                // Every other get or set iq gets an empty result here, whatever its payload or
                // addressee; an XMPP server answers a request it does not handle with an error
                // such as service-unavailable.
                yield return $"<iq xmlns='jabber:client' type='result' id='{id}'/>";
            }
        }
    }

    /// <summary>
    /// A join (presence to room/nick) is answered with the room's occupants, the focus and the platform's speaker, then the
    /// participant's own presence as the room reflects it, then the session-initiate; a leave is reflected as well.
    /// </summary>
    private IEnumerable<string> Presences(XElement presence)
    {
        var to = (string)presence.Attribute("to");
        if (Room == null || to == null || !to.StartsWith(Room + "/")) yield break;
        var own = new XElement(presence);
        own.SetAttributeValue("from", to);
        own.SetAttributeValue("to", BoundJid);
        if ((string)presence.Attribute("type") == "unavailable")
        {
            yield return own.ToString(SaveOptions.DisableFormatting);
            yield break;
        }

        if (_nick != null)
        {
            yield return own.ToString(SaveOptions.DisableFormatting);
            yield break;
        }

        _nick = to.Substring(Room.Length + 1);
        yield return $"<presence xmlns='jabber:client' from='{Room}/focus' to='{BoundJid}'><x xmlns='http://jabber.org/protocol/muc#user'><item affiliation='owner' role='moderator'/></x></presence>";
        yield return $"<presence xmlns='jabber:client' from='{Room}/{SpeakerId}' to='{BoundJid}'>" +
                     "<x xmlns='http://jabber.org/protocol/muc#user'><item affiliation='none' role='participant'/></x>" +
                     "<nick xmlns='http://jabber.org/protocol/nick'>Talk platform</nick>" +
                     "<jitsi_participant_user-info>{\"id\":\"talk-platform\",\"firstName\":\"Talk platform\"}</jitsi_participant_user-info>" +
                     $"<SourceInfo>{{\"{SpeakerId}-a0\":{{\"muted\":false}}}}</SourceInfo></presence>";
        yield return own.ToString(SaveOptions.DisableFormatting);
        Media = new MediaLeg("opus", 111, SpeakerSsrc);
        yield return SessionInitiate(Room, BoundJid, Sid, Media.Port);
    }

    /// <summary>The focus's session-initiate to participant "to" of room: an audio offer with one loopback host candidate.</summary>
    public static string SessionInitiate(string room, string to, string sid, int port) =>
        $"<iq xmlns='jabber:client' type='set' id='{Guid.NewGuid():N}' from='{room}/focus' to='{to}'>" +
        $"<jingle xmlns='urn:xmpp:jingle:1' action='session-initiate' initiator='focus@auth.{Domain}/focus' sid='{sid}'>" +
        "<group xmlns='urn:xmpp:jingle:apps:grouping:0' semantics='BUNDLE'><content name='audio'/></group>" +
        "<content creator='initiator' name='audio' senders='both'>" +
        "<description xmlns='urn:xmpp:jingle:apps:rtp:1' media='audio'>" +
        "<payload-type id='111' name='opus' clockrate='48000' channels='2'><parameter name='minptime' value='10'/><parameter name='useinbandfec' value='1'/></payload-type>" +
        "<payload-type id='0' name='PCMU' clockrate='8000'/>" +
        "<rtp-hdrext xmlns='urn:xmpp:jingle:apps:rtp:rtp-hdrext:0' id='1' uri='urn:ietf:params:rtp-hdrext:ssrc-audio-level'/>" +
        "<rtcp-mux/>" +
        $"<source xmlns='urn:xmpp:jingle:apps:rtp:ssma:0' ssrc='{SpeakerSsrc}' name='{SpeakerId}-a0'><ssrc-info xmlns='http://jitsi.org/jitmeet' owner='{room}/{SpeakerId}'/><parameter name='msid' value='mixedmslabel mixedlabelaudio0'/></source>" +
        "</description>" +
        "<transport xmlns='urn:xmpp:jingle:transports:ice-udp:1' ufrag='ufrag1' pwd='pwd1pwd1pwd1pwd1pwd1pw'>" +
        "<rtcp-mux/>" +
        "<fingerprint xmlns='urn:xmpp:jingle:apps:dtls:0' hash='sha-256' setup='actpass'>AA:BB:CC:DD:EE:FF:00:11:22:33:44:55:66:77:88:99:AA:BB:CC:DD:EE:FF:00:11:22:33:44:55:66:77:88:99</fingerprint>" +
        $"<candidate component='1' foundation='1' generation='0' id='c1' network='0' priority='2130706431' protocol='udp' type='host' ip='127.0.0.1' port='{port}'/>" +
        "</transport></content></jingle></iq>";

    public void Dispose()
    {
        if (!_ended.TrySetResult()) return;
        Media?.Dispose();
        _logger.LogInformation("Participant {jid} left {room}: {media}", BoundJid, Room, Media?.ToString() ?? "no media");
    }
}
