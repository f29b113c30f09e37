// Stand-in for SIPSorcery (SIPSorcery.SIP transport layer of the fork the parts use; not served by NuGet).
// UDP, TCP and TLS channels really listen and send; messages are parsed, checked by the request
// protection hook, traced and handed to the subscribers of SIPTransport's events.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace SIPSorcery
{
    /// <summary>Logger factory the library writes its own log through.</summary>
    public static class LogFactory
    {
        /// <summary>
        /// Imitates the SIPSorcery transport layer with real sockets: each channel reads framed SIP
        /// messages and hands their bytes to SIPTransport, which parses them, applies the request
        /// protection hook, drops repeated server-transaction requests and raises its events, while
        /// sending fills unset Via and Contact addresses. Trace events fire only after
        /// EnableTraceLogs.
        /// </summary>
        private static ILoggerFactory _factory = NullLoggerFactory.Instance;

        public static void Set(ILoggerFactory factory) => _factory = factory ?? NullLoggerFactory.Instance;

        public static ILogger CreateLogger(string name) => _factory.CreateLogger(name);
    }
}

namespace SIPSorcery.SIP
{
    /// <summary>Decides per source address whether an incoming request is processed at all.</summary>
    public interface ISipRequestProtection
    {
        bool Validate(IPEndPoint endPoint);
    }

    public delegate Task SIPTransportRequestAsyncDelegate(SIPEndPoint localSIPEndPoint, SIPEndPoint remoteEndPoint, SIPRequest sipRequest);
    public delegate Task SIPTransportResponseAsyncDelegate(SIPEndPoint localSIPEndPoint, SIPEndPoint remoteEndPoint, SIPResponse sipResponse);
    public delegate void SIPTransportRequestTraceDelegate(SIPEndPoint localSIPEndPoint, SIPEndPoint remoteEndPoint, SIPRequest sipRequest);
    public delegate void SIPTransportResponseTraceDelegate(SIPEndPoint localSIPEndPoint, SIPEndPoint remoteEndPoint, SIPResponse sipResponse);
    public delegate void SIPTransactionRequestRetransmitDelegate(SIPTransaction transaction, SIPRequest sipRequest, int retransmitNumber);
    public delegate void SIPTransactionResponseRetransmitDelegate(SIPTransaction transaction, SIPResponse sipResponse, int retransmitNumber);

    public abstract class SIPChannel : IDisposable
    {
        protected SIPChannel(SIPProtocolsEnum protocol, IPEndPoint listeningEndPoint)
        {
            SIPProtocol = protocol;
            ListeningIPAddress = listeningEndPoint.Address;
            Port = listeningEndPoint.Port;
            ID = Guid.NewGuid().ToString("N");
        }

        public string ID { get; }
        public SIPProtocolsEnum SIPProtocol { get; }
        public IPAddress ListeningIPAddress { get; protected set; }
        public int Port { get; protected set; }
        public IPEndPoint ListeningEndPoint => new IPEndPoint(ListeningIPAddress, Port);
        public SIPEndPoint ListeningSIPEndPoint => new SIPEndPoint(SIPProtocol, ListeningEndPoint, ID);
        public bool IsClosed { get; protected set; }

        /// <summary>Raised with the raw bytes of each complete SIP message received.</summary>
        internal Func<SIPChannel, SIPEndPoint, SIPEndPoint, byte[], Task> MessageReceived;

        protected Task RaiseMessage(SIPEndPoint local, SIPEndPoint remote, byte[] buffer) =>
            MessageReceived?.Invoke(this, local, remote, buffer) ?? Task.CompletedTask;

        public abstract Task<SocketError> SendAsync(SIPEndPoint destination, byte[] buffer);

        public abstract void Close();

        public void Dispose() => Close();
    }

    public class SIPUDPChannel : SIPChannel
    {
        private readonly Socket _socket;
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// useDualMode is ignored in this stub, so the socket binds only the given address family;
        /// in SIPSorcery it lets an IPv6 socket also accept IPv4 traffic.
        /// </summary>
        public SIPUDPChannel(IPEndPoint endPoint, bool useDualMode = false) : base(SIPProtocolsEnum.udp, endPoint)
        {
            _socket = new Socket(endPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            _socket.Bind(endPoint);
            Port = ((IPEndPoint)_socket.LocalEndPoint).Port;
            _ = ReceiveLoop();
        }

        public SIPUDPChannel(IPAddress address, int port) : this(new IPEndPoint(address, port))
        {
        }

        private async Task ReceiveLoop()
        {
            var buffer = new byte[65535];
            while (!_cts.IsCancellationRequested)
            {
                SocketReceiveFromResult result;
                try
                {
                    result = await _socket.ReceiveFromAsync(buffer, SocketFlags.None, new IPEndPoint(IPAddress.Any, 0), _cts.Token);
                }
                catch (OperationCanceledException) { break; }
                catch (ObjectDisposedException) { break; }
                catch (SocketException) { continue; }

                var remote = (IPEndPoint)result.RemoteEndPoint;
                var data = buffer.AsSpan(0, result.ReceivedBytes).ToArray();
                // A channel bound to "any" names the address it uses towards the sender, as the SDP of a call must.
                var local = new SIPEndPoint(SIPProtocolsEnum.udp, new IPEndPoint(SIPTransport.GetLocalAddressFor(this, remote.Address), Port), ID);
                _ = RaiseMessage(local, new SIPEndPoint(SIPProtocolsEnum.udp, remote, ID), data);
            }
        }

        public override async Task<SocketError> SendAsync(SIPEndPoint destination, byte[] buffer)
        {
            if (IsClosed) return SocketError.Disconnecting;
            try
            {
                await _socket.SendToAsync(buffer, SocketFlags.None, destination.GetIPEndPoint());
                return SocketError.Success;
            }
            catch (SocketException e)
            {
                return e.SocketErrorCode;
            }
        }

        public override void Close()
        {
            if (IsClosed) return;
            IsClosed = true;
            _cts.Cancel();
            _socket.Dispose();
        }
    }

    /// <summary>SIP over TCP: messages framed by the blank line and Content-Length (RFC 3261 18.3).</summary>
    public class SIPTCPChannel : SIPChannel
    {
        private readonly TcpListener _listener;
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private readonly ConcurrentDictionary<string, Stream> _connections = new ConcurrentDictionary<string, Stream>();

        /// <summary>
        /// useDualMode is ignored here as well, unlike SIPSorcery, where it makes an IPv6 listener
        /// also accept IPv4 connections.
        /// </summary>
        public SIPTCPChannel(IPEndPoint endPoint, bool useDualMode = false) : this(endPoint, SIPProtocolsEnum.tcp)
        {
        }

        protected SIPTCPChannel(IPEndPoint endPoint, SIPProtocolsEnum protocol) : base(protocol, endPoint)
        {
            _listener = new TcpListener(endPoint);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _ = AcceptLoop();
        }

        /// <summary>Called for each new connection; false closes it at once.</summary>
        protected virtual bool OnConnectionAccepted(IPEndPoint remoteEndPoint) => true;

        /// <summary>Called once a connection delivered a SIP message.</summary>
        protected virtual void OnSIPMessageReceived(IPEndPoint remoteEndPoint)
        {
        }

        protected virtual void OnConnectionClosed(IPEndPoint remoteEndPoint)
        {
        }

        protected virtual Task<Stream> GetStreamAsync(TcpClient client, bool isServer, string targetHost) => Task.FromResult<Stream>(client.GetStream());

        private async Task AcceptLoop()
        {
            while (!_cts.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync(_cts.Token);
                }
                catch (OperationCanceledException) { break; }
                catch (ObjectDisposedException) { break; }
                catch (SocketException) { continue; }

                var remote = (IPEndPoint)client.Client.RemoteEndPoint;
                if (!OnConnectionAccepted(remote))
                {
                    client.Dispose();
                    continue;
                }

                _ = ServeConnection(client, true, null);
            }
        }

        private async Task ServeConnection(TcpClient client, bool isServer, string targetHost)
        {
            var remote = (IPEndPoint)client.Client.RemoteEndPoint;
            var key = remote.ToString();
            try
            {
                var stream = await GetStreamAsync(client, isServer, targetHost);
                _connections[key] = stream;
                var local = new SIPEndPoint(SIPProtocol, (IPEndPoint)client.Client.LocalEndPoint, ID, key);
                var remoteSip = new SIPEndPoint(SIPProtocol, remote, ID, key);
                var pending = new List<byte>();
                var buffer = new byte[8192];
                while (!_cts.IsCancellationRequested)
                {
                    var read = await stream.ReadAsync(buffer, 0, buffer.Length, _cts.Token);
                    if (read == 0) break;
                    pending.AddRange(buffer.Take(read));
                    while (TryTakeMessage(pending, out var message))
                    {
                        OnSIPMessageReceived(remote);
                        _ = RaiseMessage(local, remoteSip, message);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _connections.TryRemove(key, out _);
                client.Dispose();
                OnConnectionClosed(remote);
            }
        }

        private static bool TryTakeMessage(List<byte> pending, out byte[] message)
        {
            message = null;
            while (pending.Count >= 2 && pending[0] == '\r' && pending[1] == '\n')
                pending.RemoveRange(0, 2); // keep-alive CRLFs
            var text = Encoding.UTF8.GetString(pending.ToArray());
            var end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (end < 0) return false;
            var headerBytes = Encoding.UTF8.GetByteCount(text.Substring(0, end + 4));
            var contentLength = 0;
            foreach (var line in text.Substring(0, end).Split("\r\n"))
            {
                var colon = line.IndexOf(':');
                if (colon <= 0) continue;
                var name = line.Substring(0, colon).Trim();
                if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) || name.Equals("l", StringComparison.Ordinal))
                    int.TryParse(line.Substring(colon + 1).Trim(), out contentLength);
            }

            if (pending.Count < headerBytes + contentLength) return false;
            message = pending.Take(headerBytes + contentLength).ToArray();
            pending.RemoveRange(0, headerBytes + contentLength);
            return true;
        }

        public override async Task<SocketError> SendAsync(SIPEndPoint destination, byte[] buffer)
        {
            if (IsClosed) return SocketError.Disconnecting;
            var key = destination.GetIPEndPoint().ToString();
            try
            {
                if (!_connections.TryGetValue(key, out var stream))
                {
                    var client = new TcpClient(destination.Address.AddressFamily);
                    await client.ConnectAsync(destination.Address, destination.Port);
                    stream = await GetStreamAsync(client, false, destination.Address.ToString());
                    _connections[key] = stream;
                    _ = ServeConnectionWithStream(client, stream);
                }

                await stream.WriteAsync(buffer, 0, buffer.Length);
                return SocketError.Success;
            }
            catch (SocketException e)
            {
                return e.SocketErrorCode;
            }
            catch (IOException)
            {
                _connections.TryRemove(key, out _);
                return SocketError.ConnectionReset;
            }
        }

        private async Task ServeConnectionWithStream(TcpClient client, Stream stream)
        {
            var remote = (IPEndPoint)client.Client.RemoteEndPoint;
            var key = remote.ToString();
            var local = new SIPEndPoint(SIPProtocol, (IPEndPoint)client.Client.LocalEndPoint, ID, key);
            var remoteSip = new SIPEndPoint(SIPProtocol, remote, ID, key);
            var pending = new List<byte>();
            var buffer = new byte[8192];
            try
            {
                while (!_cts.IsCancellationRequested)
                {
                    var read = await stream.ReadAsync(buffer, 0, buffer.Length, _cts.Token);
                    if (read == 0) break;
                    pending.AddRange(buffer.Take(read));
                    while (TryTakeMessage(pending, out var message))
                        _ = RaiseMessage(local, remoteSip, message);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _connections.TryRemove(key, out _);
                client.Dispose();
            }
        }

        public override void Close()
        {
            if (IsClosed) return;
            IsClosed = true;
            _cts.Cancel();
            _listener.Stop();
            foreach (var connection in _connections.Values) connection.Dispose();
        }
    }

    /// <summary>SIP over TLS: the TCP channel with an SslStream authenticated by the server certificate.</summary>
    public class SIPTLSChannel : SIPTCPChannel
    {
        private readonly X509Certificate2 _certificate;
        private readonly X509Certificate2Collection _chain;

        public SIPTLSChannel(X509Certificate2 serverCertificate, IPEndPoint endPoint, bool useDualMode = false,
                             RemoteCertificateValidationCallback certificateValidation = null, string targetHost = null,
                             X509Certificate2Collection chain = null)
            : base(endPoint, SIPProtocolsEnum.tls)
        {
            _certificate = serverCertificate ?? throw new ArgumentNullException(nameof(serverCertificate), "An X509 certificate must be supplied for a SIP TLS channel.");
            _chain = chain;
            _certificateValidation = certificateValidation ?? ((_, _, _, _) => true);
        }

        private readonly RemoteCertificateValidationCallback _certificateValidation;

        protected override async Task<Stream> GetStreamAsync(TcpClient client, bool isServer, string targetHost)
        {
            var ssl = new SslStream(client.GetStream(), false, _certificateValidation);
            if (isServer)
                await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions
                {
                    ServerCertificateContext = SslStreamCertificateContext.Create(_certificate, _chain, false),
                    ClientCertificateRequired = false
                });
            else
                await ssl.AuthenticateAsClientAsync(targetHost);
            return ssl;
        }
    }

    public class SIPTransport : IDisposable
    {
        private readonly List<SIPChannel> _channels = new List<SIPChannel>();
        private bool _traceEnabled;

        public SIPTransport()
        {
        }

        public int MaxInMessageQueueCount { get; set; } = 1000;
        public ISipRequestProtection SipRequestProtection { get; set; }

        public event SIPTransportRequestAsyncDelegate SIPTransportRequestReceived;
        public event SIPTransportResponseAsyncDelegate SIPTransportResponseReceived;
        public event SIPTransportRequestTraceDelegate SIPRequestInTraceEvent;
        public event SIPTransportRequestTraceDelegate SIPRequestOutTraceEvent;
        public event SIPTransportResponseTraceDelegate SIPResponseInTraceEvent;
        public event SIPTransportResponseTraceDelegate SIPResponseOutTraceEvent;
        public event SIPTransactionRequestRetransmitDelegate SIPRequestRetransmitTraceEvent;
        public event SIPTransactionResponseRetransmitDelegate SIPResponseRetransmitTraceEvent;

        public IReadOnlyList<SIPChannel> GetSIPChannels()
        {
            lock (_channels) return _channels.ToList();
        }

        public void AddSIPChannel(SIPChannel channel)
        {
            channel.MessageReceived = ReceiveMessage;
            lock (_channels) _channels.Add(channel);
        }

        public void EnableTraceLogs() => _traceEnabled = true;

        private async Task ReceiveMessage(SIPChannel channel, SIPEndPoint local, SIPEndPoint remote, byte[] buffer)
        {
            var text = Encoding.UTF8.GetString(buffer);
            if (text.Trim().Length == 0) return; // keep-alive
            try
            {
                if (text.StartsWith("SIP/", StringComparison.Ordinal))
                {
                    var response = SIPResponse.ParseSIPResponse(text);
                    response.LocalSIPEndPoint = local;
                    response.RemoteSIPEndPoint = remote;
                    if (_traceEnabled) SIPResponseInTraceEvent?.Invoke(local, remote, response);
                    var handlers = SIPTransportResponseReceived;
                    if (handlers != null)
                        foreach (SIPTransportResponseAsyncDelegate handler in handlers.GetInvocationList())
                            await handler(local, remote, response);
                }
                else
                {
                    if (SipRequestProtection != null && !SipRequestProtection.Validate(remote.GetIPEndPoint()))
                        return;
                    var request = SIPRequest.ParseSIPRequest(text);
                    request.LocalSIPEndPoint = local;
                    request.RemoteSIPEndPoint = remote;
                    var topVia = request.Header.Vias.TopViaHeader;
                    if (topVia != null)
                    {
                        topVia.ReceivedFromIPAddress = remote.Address.ToString();
                        topVia.ReceivedFromPort = remote.Port;
                    }

                    if (_traceEnabled) SIPRequestInTraceEvent?.Invoke(local, remote, request);
                    if (IsRetransmission(request))
                        return;
                    var handlers = SIPTransportRequestReceived;
                    if (handlers != null)
                        foreach (SIPTransportRequestAsyncDelegate handler in handlers.GetInvocationList())
                            await handler(local, remote, request);
                }
            }
            catch (SIPValidationException e)
            {
                LogFactory.CreateLogger(nameof(SIPTransport)).LogWarning(e, "Invalid SIP message from {remote}", remote);
            }
        }

        private readonly ConcurrentDictionary<string, (DateTime received, SIPResponse lastResponse)> _serverTransactions = new ConcurrentDictionary<string, (DateTime, SIPResponse)>();

        private static string ServerTransactionKey(SIPHeader header, SIPMethodsEnum method) =>
            header.Vias.TopViaHeader == null ? null : $"{header.Vias.TopViaHeader.Branch}|{header.Vias.TopViaHeader.ContactAddress}|{method}";

        /// <summary>
        /// Server transaction matching (RFC 3261 17.2.3): a request repeating the branch and method of one seen
        /// in the last 32 s is not passed on again; the last response sent for it is resent instead.
        /// </summary>
        private bool IsRetransmission(SIPRequest request)
        {
            if (request.Method == SIPMethodsEnum.ACK) return false;
            var key = ServerTransactionKey(request.Header, request.Method);
            if (key == null) return false;
            var now = DateTime.UtcNow;
            foreach (var expired in _serverTransactions.Where(t => now - t.Value.received > TimeSpan.FromSeconds(32)).Select(t => t.Key).ToList())
                _serverTransactions.TryRemove(expired, out _);
            if (_serverTransactions.TryAdd(key, (now, null))) return false;
            var lastResponse = _serverTransactions.TryGetValue(key, out var transaction) ? transaction.lastResponse : null;
            if (lastResponse != null)
            {
                RaiseResponseRetransmit(new SIPTransaction(request), lastResponse, 1);
                _ = SendResponseAsync(lastResponse);
            }

            return true;
        }

        internal SIPChannel GetChannel(SIPProtocolsEnum protocol, string channelId = null)
        {
            lock (_channels)
                return _channels.FirstOrDefault(c => channelId != null && c.ID == channelId && !c.IsClosed)
                       ?? _channels.FirstOrDefault(c => c.SIPProtocol == protocol && !c.IsClosed)
                       ?? _channels.FirstOrDefault(c => !c.IsClosed);
        }

        /// <summary>Local address a channel bound to "any" uses towards a destination (no packet is sent).</summary>
        internal static IPAddress GetLocalAddressFor(SIPChannel channel, IPAddress destination)
        {
            if (!IPAddress.Any.Equals(channel.ListeningIPAddress) && !IPAddress.IPv6Any.Equals(channel.ListeningIPAddress))
                return channel.ListeningIPAddress;
            try
            {
                using var probe = new Socket(destination.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                probe.Connect(destination, 9);
                return ((IPEndPoint)probe.LocalEndPoint).Address;
            }
            catch (SocketException)
            {
                return IPAddress.Loopback;
            }
        }

        /// <summary>Local SIP end point the transport uses to reach a destination.</summary>
        public SIPEndPoint GetLocalSIPEndPoint(SIPEndPoint destination)
        {
            var channel = GetChannel(destination.Protocol, destination.ChannelID);
            if (channel == null) return null;
            return new SIPEndPoint(channel.SIPProtocol, new IPEndPoint(GetLocalAddressFor(channel, destination.Address), channel.Port), channel.ID);
        }

        /// <summary>Sends a request; a Via or Contact with host 0.0.0.0 gets the channel's address filled in.</summary>
        public async Task<SocketError> SendRequestAsync(SIPEndPoint destination, SIPRequest request)
        {
            var channel = GetChannel(destination.Protocol, destination.ChannelID);
            if (channel == null) return SocketError.NotConnected;
            var local = new SIPEndPoint(channel.SIPProtocol, new IPEndPoint(GetLocalAddressFor(channel, destination.Address), channel.Port), channel.ID);
            var topVia = request.Header.Vias.TopViaHeader;
            if (topVia == null)
            {
                request.Header.Vias.PushViaHeader(new SIPViaHeader(local, CallProperties.CreateBranchId()));
            }
            else if (topVia.Host == IPAddress.Any.ToString() || topVia.Port == 0)
            {
                topVia.Host = local.Address.ToString();
                topVia.Port = local.Port;
                topVia.Transport = local.Protocol;
            }

            foreach (var contact in request.Header.Contact)
                if (contact.ContactURI.HostAddress == IPAddress.Any.ToString())
                    contact.ContactURI.Host = $"{local.Address}:{local.Port}";

            request.LocalSIPEndPoint = local;
            request.RemoteSIPEndPoint = destination;
            if (_traceEnabled) SIPRequestOutTraceEvent?.Invoke(local, destination, request);
            return await channel.SendAsync(destination, request.GetBytes());
        }

        public Task<SocketError> SendRequestAsync(SIPRequest request)
        {
            var destination = request.URI.ToSIPEndPoint();
            return destination == null ? Task.FromResult(SocketError.HostNotFound) : SendRequestAsync(destination, request);
        }

        /// <summary>Sends a response back the way the request came (received/rport of the top Via, RFC 3581).</summary>
        public async Task<SocketError> SendResponseAsync(SIPResponse response)
        {
            var destination = response.RemoteSIPEndPoint;
            var topVia = response.Header.Vias.TopViaHeader;
            if (destination == null && topVia != null)
            {
                var host = topVia.ReceivedFromIPAddress ?? topVia.Host;
                var port = topVia.ReceivedFromPort != 0 ? topVia.ReceivedFromPort : topVia.Port != 0 ? topVia.Port : SIPConstants.DEFAULT_SIP_PORT;
                if (IPAddress.TryParse(host, out var address))
                    destination = new SIPEndPoint(topVia.Transport, new IPEndPoint(address, port));
            }

            if (destination == null) return SocketError.HostNotFound;
            var channel = GetChannel(destination.Protocol, destination.ChannelID);
            if (channel == null) return SocketError.NotConnected;
            var key = ServerTransactionKey(response.Header, response.Header.CSeqMethod);
            if (key != null && _serverTransactions.TryGetValue(key, out var transaction))
                _serverTransactions[key] = (transaction.received, response);
            if (_traceEnabled) SIPResponseOutTraceEvent?.Invoke(response.LocalSIPEndPoint ?? channel.ListeningSIPEndPoint, destination, response);
            return await channel.SendAsync(destination, response.GetBytes());
        }

        internal void RaiseRequestRetransmit(SIPTransaction transaction, SIPRequest request, int count)
        {
            if (_traceEnabled) SIPRequestRetransmitTraceEvent?.Invoke(transaction, request, count);
        }

        internal void RaiseResponseRetransmit(SIPTransaction transaction, SIPResponse response, int count)
        {
            if (_traceEnabled) SIPResponseRetransmitTraceEvent?.Invoke(transaction, response, count);
        }

        public void Shutdown()
        {
            lock (_channels)
                foreach (var channel in _channels)
                    channel.Close();
        }

        public void Dispose() => Shutdown();
    }

    public static class SIPDns
    {
        /// <summary>Resolves the host of an URI to an end point (A/AAAA lookup; no SRV/NAPTR).</summary>
        public static async Task<SIPEndPoint> ResolveAsync(SIPURI uri, bool preferIPv6, CancellationToken ct)
        {
            // SIPSorcery's SIPDns looks up SRV records before falling back to an address lookup;
            // this stub goes straight to the A/AAAA lookup with a default port.
            var port = int.TryParse(uri.HostPort, out var p) ? p : uri.Protocol == SIPProtocolsEnum.tls ? SIPConstants.DEFAULT_SIP_TLS_PORT : SIPConstants.DEFAULT_SIP_PORT;
            if (IPAddress.TryParse(uri.HostAddress, out var address))
                return new SIPEndPoint(uri.Protocol, new IPEndPoint(address, port));
            try
            {
                var addresses = await Dns.GetHostAddressesAsync(uri.HostAddress, ct);
                var chosen = addresses.FirstOrDefault(a => a.AddressFamily == (preferIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork)) ?? addresses.FirstOrDefault();
                return chosen == null ? null : new SIPEndPoint(uri.Protocol, new IPEndPoint(chosen, port));
            }
            catch (SocketException)
            {
                return null;
            }
        }
    }
}
