using System.Collections.Concurrent;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Xml.Linq;

namespace Tests.TelnoVikTalkConferenceTools;

/// <summary>
/// Plain loopback stand-in for the conference media server's XMPP side (RFC 7395 WebSocket): anonymous
/// login, resource bind, stream management, the focus conference request, then a Jingle session-initiate
/// with an audio offer. It records every stanza the client sends.
/// </summary>
public sealed class FocusStandIn : IAsyncDisposable
{
    private static readonly XNamespace Framing = "urn:ietf:params:xml:ns:xmpp-framing";
    private static readonly XNamespace Sasl = "urn:ietf:params:xml:ns:xmpp-sasl";
    private static readonly XNamespace Bind = "urn:ietf:params:xml:ns:xmpp-bind";
    private static readonly XNamespace Client = "jabber:client";
    private const string Streams = "http://etherx.jabber.org/streams";

    public const string BoundJid = "a1b2c3d4-5e6f@meet.jitsi/stand-in";
    public const string Sid = "sid-42";

    private readonly HttpListener _listener = new();
    private readonly CancellationTokenSource _cts = new();
    private bool _authenticated;

    public FocusStandIn()
    {
        for (var attempt = 0; ; attempt++)
        {
            var port = Random.Shared.Next(20000, 60000);
            Url = $"ws://127.0.0.1:{port}/xmpp-websocket/";
            try
            {
                _listener.Prefixes.Clear();
                _listener.Prefixes.Add($"http://127.0.0.1:{port}/xmpp-websocket/");
                _listener.Start();
                break;
            }
            catch (HttpListenerException) when (attempt < 10)
            {
            }
        }

        _ = Task.Run(AcceptLoop);
    }

    public string Url { get; }
    public ConcurrentQueue<XElement> Received { get; } = new();
    public TaskCompletionSource<XElement> SessionAccept { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

    private async Task AcceptLoop()
    {
        var context = await _listener.GetContextAsync();
        var ws = (await context.AcceptWebSocketAsync("xmpp")).WebSocket;
        var buffer = new byte[65536];
        while (!_cts.IsCancellationRequested && ws.State == WebSocketState.Open)
        {
            WebSocketReceiveResult result;
            var message = new MemoryStream();
            try
            {
                do
                {
                    result = await ws.ReceiveAsync(buffer, _cts.Token);
                    message.Write(buffer, 0, result.Count);
                } while (!result.EndOfMessage);
            }
            catch (Exception)
            {
                return;
            }

            if (result.MessageType == WebSocketMessageType.Close) return;
            var element = XElement.Parse(Encoding.UTF8.GetString(message.ToArray()));
            Received.Enqueue(element);
            foreach (var answer in Answer(element))
            {
                await ws.SendAsync(Encoding.UTF8.GetBytes(answer), WebSocketMessageType.Text, true, _cts.Token);
            }
        }
    }

    private IEnumerable<string> Answer(XElement e)
    {
        if (e.Name == Framing + "open")
        {
            yield return $"<open xmlns='{Framing}' from='meet.jitsi' id='s1' version='1.0'/>";
            yield return _authenticated
                ? $"<stream:features xmlns:stream='{Streams}'><bind xmlns='{Bind}'/><sm xmlns='urn:xmpp:sm:3'/></stream:features>"
                : $"<stream:features xmlns:stream='{Streams}'><mechanisms xmlns='{Sasl}'><mechanism>ANONYMOUS</mechanism></mechanisms></stream:features>";
        }
        else if (e.Name == Sasl + "auth")
        {
            _authenticated = true;
            yield return $"<success xmlns='{Sasl}'/>";
        }
        else if (e.Name.LocalName == "enable")
        {
            yield return "<enabled xmlns='urn:xmpp:sm:3' id='resume-1' resume='true'/>";
        }
        else if (e.Name == Client + "iq")
        {
            var id = (string)e.Attribute("id");
            var type = (string)e.Attribute("type");
            if (type != "get" && type != "set") yield break;
            var jingle = e.Element(XNamespace.Get("urn:xmpp:jingle:1") + "jingle");
            if (e.Element(Bind + "bind") != null)
            {
                yield return $"<iq xmlns='jabber:client' type='result' id='{id}'><bind xmlns='{Bind}'><jid>{BoundJid}</jid></bind></iq>";
            }
            else if (e.Element(XNamespace.Get("http://jitsi.org/protocol/focus") + "conference") is { } conference)
            {
                yield return $"<iq xmlns='jabber:client' type='result' id='{id}' from='focus.meet.jitsi'><conference xmlns='http://jitsi.org/protocol/focus' ready='true' room='{conference.Attribute("room")?.Value}'/></iq>";
                yield return SessionInitiate((string)conference.Attribute("room"));
            }
            else if ((string)jingle?.Attribute("action") == "session-accept")
            {
                SessionAccept.TrySetResult(jingle);
                yield return $"<iq xmlns='jabber:client' type='result' id='{id}'/>";
            }
            else
            {
                yield return $"<iq xmlns='jabber:client' type='result' id='{id}'/>";
            }
        }
    }

    public static string SessionInitiate(string room) =>
        $"<iq xmlns='jabber:client' type='set' id='jingle-1' from='{room}/focus' to='{BoundJid}'>" +
        $"<jingle xmlns='urn:xmpp:jingle:1' action='session-initiate' initiator='focus@auth.meet.jitsi/focus' sid='{Sid}'>" +
        "<group xmlns='urn:xmpp:jingle:apps:grouping:0' semantics='BUNDLE'><content name='audio'/></group>" +
        "<content creator='initiator' name='audio' senders='both'>" +
        "<description xmlns='urn:xmpp:jingle:apps:rtp:1' media='audio'>" +
        "<payload-type id='111' name='opus' clockrate='48000' channels='2'><parameter name='minptime' value='10'/><parameter name='useinbandfec' value='1'/></payload-type>" +
        "<payload-type id='0' name='PCMU' clockrate='8000'/>" +
        "<rtp-hdrext xmlns='urn:xmpp:jingle:apps:rtp:rtp-hdrext:0' id='1' uri='urn:ietf:params:rtp-hdrext:ssrc-audio-level'/>" +
        "<rtcp-mux/>" +
        "<source xmlns='urn:xmpp:jingle:apps:rtp:ssma:0' ssrc='1111' name='jvb-a0'><ssrc-info xmlns='http://jitsi.org/jitmeet' owner='jvb'/><parameter name='msid' value='mixedmslabel mixedlabelaudio0'/></source>" +
        "</description>" +
        "<transport xmlns='urn:xmpp:jingle:transports:ice-udp:1' ufrag='ufrag1' pwd='pwd1pwd1pwd1pwd1pwd1pw'>" +
        "<rtcp-mux/>" +
        "<fingerprint xmlns='urn:xmpp:jingle:apps:dtls:0' hash='sha-256' setup='actpass'>AA:BB:CC:DD:EE:FF:00:11:22:33:44:55:66:77:88:99:AA:BB:CC:DD:EE:FF:00:11:22:33:44:55:66:77:88:99</fingerprint>" +
        "<candidate component='1' foundation='1' generation='0' id='c1' network='0' priority='2130706431' protocol='udp' type='host' ip='127.0.0.1' port='40000'/>" +
        "</transport></content></jingle></iq>";

    public async ValueTask DisposeAsync()
    {
        _cts.Cancel();
        _listener.Close();
        await Task.CompletedTask;
    }
}
