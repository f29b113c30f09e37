// Stand-in for SharpXMPP (XMPP client library, not served by any registry): the client connection part 043 drives
// (XmppConnection, XmppWebSocketConnection, IqManager, PayloadHandler and the event args), written from 043's calls.
// Speaks XMPP over WebSocket (RFC 7395) through System.Net.WebSockets: stream open, SASL ANONYMOUS, resource bind,
// stream-management resume (XEP-0198), iq queries matched by id, payload handlers for incoming iq get/set.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using SharpXMPP.XMPP;
using SharpXMPP.XMPP.Client;
using SharpXMPP.XMPP.Client.Capabities;
using SharpXMPP.XMPP.Client.Elements;

namespace SharpXMPP
{
    public class ElementArgs : EventArgs
    {
        public XElement Stanza { get; set; }
        public bool IsInput { get; set; }
    }

    public class SignedInArgs : EventArgs
    {
        public JID Jid { get; set; }
    }

    public class ConnFailedArgs : EventArgs
    {
        public string Message { get; set; }
        public Exception Exception { get; set; }
        /// <summary>True when the transport broke (as opposed to the server refusing or closing the stream).</summary>
        public bool IsSocketError { get; set; }
    }

    public delegate void ElementHandler(XmppConnection sender, ElementArgs e);
    public delegate void SignedInHandler(XmppConnection sender, SignedInArgs e);
    public delegate void ConnectionFailedHandler(XmppConnection sender, ConnFailedArgs e);
    public delegate void PresenceHandler(XmppConnection sender, XMPPPresence presence);

    /// <summary>Stream logic shared by the transports: negotiation, dispatch of received elements, iq queries.</summary>
    public abstract class XmppConnection : IDisposable
    {
        public static readonly XNamespace FramingNs = "urn:ietf:params:xml:ns:xmpp-framing";
        public static readonly XNamespace StreamNs = "http://etherx.jabber.org/streams";
        public static readonly XNamespace SaslNs = "urn:ietf:params:xml:ns:xmpp-sasl";
        public static readonly XNamespace BindNs = "urn:ietf:params:xml:ns:xmpp-bind";
        public static readonly XNamespace SmNs = "urn:xmpp:sm:3";

        protected XmppConnection(JID jid, ILogger logger, bool eventResponses)
        {
            Jid = jid;
            Logger = logger;
            EventResponses = eventResponses;
        }

        public JID Jid { get; protected set; }
        protected ILogger Logger { get; }
        protected bool EventResponses { get; }

        public IqManager IqManager { get; } = new IqManager();
        public CapabilitiesManager Capabilities { get; } = new CapabilitiesManager();

        public event ElementHandler Element;
        public event SignedInHandler SignedIn;
        public event ConnectionFailedHandler ConnectionFailed;
        public event PresenceHandler Presence;

        private readonly ConcurrentDictionary<string, Action<XMPPIq>> _queries = new ConcurrentDictionary<string, Action<XMPPIq>>();
        private bool _authenticated;
        private string _resumeId;
        private int _resumeH;
        protected volatile bool Closing;

        public abstract Task ConnectAsync();
        protected abstract Task SendTextAsync(string text);
        public abstract void Disconnect();
        public abstract void Dispose();

        /// <summary>Connects again and resumes the stream management session resumeId, telling the server h stanzas were handled.</summary>
        public Task ReconnectAsync(string resumeId, int h)
        {
            _resumeId = resumeId;
            _resumeH = h;
            return ConnectAsync();
        }

        public void Send(XElement element) => SendAsync(element).GetAwaiter().GetResult();

        public async Task SendAsync(XElement element)
        {
            if (element.Name == FramingNs + "close") Closing = true;
            await SendTextAsync(element.ToString(SaveOptions.DisableFormatting)).ConfigureAwait(false);
            Element?.Invoke(this, new ElementArgs { Stanza = element, IsInput = false });
        }

        /// <summary>Sends the iq and calls back with the answer of the same id.</summary>
        public void Query(XMPPIq iq, Action<XMPPIq> callback)
        {
            _queries[iq.ID] = callback;
            Send(iq);
        }

        public Task<XMPPIq> QueryAsync(XMPPIq iq)
        {
            var tcs = new TaskCompletionSource<XMPPIq>(TaskCreationOptions.RunContinuationsAsynchronously);
            _queries[iq.ID] = answer => tcs.TrySetResult(answer);
            SendAsync(iq).ContinueWith(t => { _queries.TryRemove(iq.ID, out _); tcs.TrySetException(t.Exception!.InnerExceptions); },
                TaskContinuationOptions.OnlyOnFaulted);
            return tcs.Task;
        }

        protected Task OpenStreamAsync()
        {
            var open = new XElement(FramingNs + "open", new XAttribute("to", Jid.Domain), new XAttribute("version", "1.0"));
            return SendAsync(open);
        }

        /// <summary>Handles one received top-level element.</summary>
        protected async Task ProcessReceivedAsync(XElement element)
        {
            var name = element.Name;
            if (name == StreamNs + "features")
            {
                await OnFeaturesAsync(element).ConfigureAwait(false);
            }
            else if (name == SaslNs + "success")
            {
                _authenticated = true;
                await OpenStreamAsync().ConfigureAwait(false); // stream restart after SASL
            }
            else if (name == SaslNs + "failure")
            {
                Fail("SASL authentication failed: " + element, null, false);
                return;
            }
            else if (name == FramingNs + "close")
            {
                // The server's answer to our own close ends the stream quietly.
                if (!Closing) Fail("Stream closed by the server", null, false);
                return;
            }
            else if (name == SmNs + "failed" && _resumeId != null)
            {
                _resumeId = null;
                Fail("Stream resumption failed", null, false);
                return;
            }
            else if (name == SmNs + "resumed")
            {
                _resumeId = null;
            }

            var isAnswer = false;
            if (name.LocalName == "iq")
            {
                isAnswer = await ProcessIqAsync(element).ConfigureAwait(false);
            }

            if (!isAnswer || EventResponses)
            {
                Element?.Invoke(this, new ElementArgs { Stanza = element, IsInput = true });
            }

            if (name.LocalName == "presence")
            {
                var presence = new XMPPPresence();
                presence.Add(element.Attributes(), element.Nodes());
                Presence?.Invoke(this, presence);
            }
        }

        private async Task OnFeaturesAsync(XElement features)
        {
            if (!_authenticated)
            {
                var mechanisms = features.Element(SaslNs + "mechanisms")?.Elements(SaslNs + "mechanism").Select(m => m.Value).ToList()
                                 ?? new List<string>();
                if (!mechanisms.Contains("ANONYMOUS"))
                {
                    Fail("The server offers no ANONYMOUS SASL mechanism", null, false);
                    return;
                }

                await SendAsync(new XElement(SaslNs + "auth", new XAttribute("mechanism", "ANONYMOUS"))).ConfigureAwait(false);
                return;
            }

            if (_resumeId != null)
            {
                await SendAsync(new XElement(SmNs + "resume", new XAttribute("previd", _resumeId), new XAttribute("h", _resumeH))).ConfigureAwait(false);
                return;
            }

            if (features.Element(BindNs + "bind") != null)
            {
                var bind = new XMPPIq(XMPPIq.IqTypes.SET);
                bind.Add(new XElement(BindNs + "bind"));
                Query(bind, answer =>
                {
                    var jid = answer.Element(BindNs + "bind")?.Element(BindNs + "jid")?.Value;
                    if (answer.IqType != XMPPIq.IqTypes.RESULT || string.IsNullOrEmpty(jid))
                    {
                        Fail("Resource binding failed: " + answer, null, false);
                        return;
                    }

                    Jid = new JID(jid);
                    SignedIn?.Invoke(this, new SignedInArgs { Jid = Jid });
                });
            }
        }

        /// <summary>Returns true when the iq answered one of our queries.</summary>
        private async Task<bool> ProcessIqAsync(XElement element)
        {
            var iq = new XMPPIq();
            iq.Add(element.Attributes(), element.Nodes());
            var type = iq.Attribute("type")?.Value;
            if (type == "result" || type == "error")
            {
                if (iq.ID != null && _queries.TryRemove(iq.ID, out var callback))
                {
                    callback(iq);
                    return true;
                }

                return false;
            }

            foreach (var handler in IqManager.PayloadHandlers.ToList())
            {
                try
                {
                    if (handler.Handle(this, iq)) return false;
                }
                catch (Exception e)
                {
                    Logger?.LogError(e, "XMPP payload handler {handler} failed on {iq}", handler.GetType().Name, element);
                    return false;
                }
            }

            var payload = iq.Elements().FirstOrDefault();
            var reply = iq.Reply();
            reply.RemoveNodes();
            if (payload?.Name == XNamespace.Get("urn:xmpp:ping") + "ping")
            {
            }
            else if (payload?.Name == CapabilitiesManager.DiscoInfoNs + "query" && type == "get")
            {
                reply.Add(Capabilities.DiscoInfo(payload.Attribute("node")?.Value));
            }
            else
            {
                reply.SetAttributeValue("type", "error");
                reply.Add(new XElement(Stanza.ClientNs + "error", new XAttribute("type", "cancel"),
                    new XElement(XNamespace.Get("urn:ietf:params:xml:ns:xmpp-stanzas") + "service-unavailable")));
            }

            await SendAsync(reply).ConfigureAwait(false);
            return false;
        }

        protected void Fail(string message, Exception exception, bool isSocketError)
        {
            foreach (var id in _queries.Keys.ToList())
            {
                _queries.TryRemove(id, out _);
            }

            Logger?.LogWarning(exception, "XMPP connection failed: {message}", message);
            ConnectionFailed?.Invoke(this, new ConnFailedArgs { Message = message, Exception = exception, IsSocketError = isSocketError });
        }
    }

    /// <summary>XMPP over WebSocket (RFC 7395, subprotocol "xmpp"): one XML element a text message.</summary>
    public class XmppWebSocketConnection : XmppConnection
    {
        private readonly string _websocketHost;
        private ClientWebSocket _socket;
        private CancellationTokenSource _cts;
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// This stub ignores password, and OnFeaturesAsync only ever offers SASL ANONYMOUS, failing
        /// when the server lacks it. SharpXMPP authenticates the JID with the password through SASL
        /// mechanisms such as PLAIN.
        /// </summary>
        public XmppWebSocketConnection(JID jid, string password = null, string websocketHost = null, ILogger logger = null, bool eventResponses = false)
            : base(jid, logger, eventResponses)
        {
            _websocketHost = websocketHost ?? $"wss://{jid.Domain}/xmpp-websocket";
        }

        public override async Task ConnectAsync()
        {
            Closing = false;
            _cts = new CancellationTokenSource();
            _socket = new ClientWebSocket();
            _socket.Options.AddSubProtocol("xmpp");
            await _socket.ConnectAsync(new Uri(_websocketHost), _cts.Token).ConfigureAwait(false);
            _ = Task.Run(() => ReceiveLoopAsync(_socket, _cts.Token));
            await OpenStreamAsync().ConfigureAwait(false);
        }

        protected override async Task SendTextAsync(string text)
        {
            var socket = _socket ?? throw new InvalidOperationException("Not connected");
            await _sendLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None)
                    .ConfigureAwait(false);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        private async Task ReceiveLoopAsync(ClientWebSocket socket, CancellationToken token)
        {
            var buffer = new byte[64 * 1024];
            try
            {
                while (!token.IsCancellationRequested)
                {
                    using var message = new System.IO.MemoryStream();
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token).ConfigureAwait(false);
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            if (!Closing) Fail("The server closed the WebSocket", null, true);
                            return;
                        }

                        message.Write(buffer, 0, result.Count);
                    } while (!result.EndOfMessage);

                    var text = Encoding.UTF8.GetString(message.ToArray());
                    XElement element;
                    try
                    {
                        element = XElement.Parse(text);
                    }
                    catch (System.Xml.XmlException e)
                    {
                        Logger?.LogWarning(e, "Not an XML element: {text}", text);
                        continue;
                    }

                    try
                    {
                        await ProcessReceivedAsync(element).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        Logger?.LogError(e, "Failed to process {element}", text);
                    }
                }
            }
            catch (Exception e) when (!Closing && !token.IsCancellationRequested)
            {
                Fail(e.Message, e, true);
            }
            catch (Exception)
            {
                // closed on purpose
            }
        }

        public override void Disconnect()
        {
            Closing = true;
            var socket = _socket;
            if (socket == null) return;
            try
            {
                if (socket.State == WebSocketState.Open)
                {
                    socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(TimeSpan.FromSeconds(2));
                }
            }
            catch (Exception e)
            {
                Logger?.LogDebug(e, "WebSocket close failed");
            }

            _cts?.Cancel();
            socket.Abort();
        }

        public override void Dispose()
        {
            Disconnect();
            _socket?.Dispose();
        }
    }
}

namespace SharpXMPP.XMPP.Client
{
    /// <summary>Handles incoming iq get/set; returns true when it took the iq.</summary>
    public abstract class PayloadHandler
    {
        public abstract bool Handle(XmppConnection sender, XMPPIq element);
    }

    public class IqManager
    {
        public List<PayloadHandler> PayloadHandlers { get; } = new List<PayloadHandler>();
    }
}
