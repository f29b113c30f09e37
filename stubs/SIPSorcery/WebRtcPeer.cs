// Stand-in for SIPSorcery (SIPSorcery.Net.RTCPeerConnection and its W3C-style types; not served by NuGet).
// PLAIN STAND-IN: there is no ICE, STUN or DTLS here. Offer/answer SDP is generated and applied through
// RTPSession, signalling and connection state events are raised as a browser would for a host-candidate
// connection, and media flows as plain RTP over UDP once both descriptions are set, to the remote description's
// first host candidate (else its c= address and m= port) or a trickled candidate. The DTLS certificate
// is only carried (a=fingerprint is not computed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SIPSorcery.net.RTP;
using SIPSorcery.Sys;
using SIPSorceryMedia.Abstractions;

namespace SIPSorcery.Net
{
    public enum RTCSdpType { answer, offer, pranswer, rollback }

    public enum RTCPeerConnectionState { closed, failed, disconnected, @new, connecting, connected }

    public enum RTCSignalingState { closed, stable, have_local_offer, have_remote_offer, have_local_pranswer, have_remote_pranswer }

    public enum RTCIceConnectionState { closed, failed, disconnected, @new, checking, connected }

    public class RTCCertificate2
    {
        public Org.BouncyCastle.X509.X509Certificate Certificate { get; set; }
        public Org.BouncyCastle.Crypto.AsymmetricKeyParameter PrivateKey { get; set; }
    }

    public class RTCIceServer
    {
        public string urls { get; set; }
        public string username { get; set; }
        public string credential { get; set; }
    }

    public class RTCConfiguration
    {
        /// <summary>
        /// In this stub iceServers is only stored and never read. SIPSorcery's RTCPeerConnection
        /// uses these STUN and TURN servers to gather server-reflexive and relay candidates.
        /// </summary>
        public List<RTCIceServer> iceServers { get; set; }
        public List<RTCCertificate2> certificates2 { get; set; }
        public bool X_ICEIncludeAllInterfaceAddresses { get; set; }
        public IPAddress X_BindAddress { get; set; }
    }

    public class RTCSessionDescriptionInit
    {
        public RTCSdpType type { get; set; }
        public string sdp { get; set; }

        public string toJSON() => JsonSerializer.Serialize(new { type = type.ToString(), sdp });

        public static bool TryParse(string json, out RTCSessionDescriptionInit init)
        {
            init = null;
            try
            {
                using var document = JsonDocument.Parse(json);
                var root = document.RootElement;
                if (!root.TryGetProperty("type", out var type) || !root.TryGetProperty("sdp", out var sdp)) return false;
                if (!Enum.TryParse<RTCSdpType>(type.GetString(), true, out var sdpType)) return false;
                init = new RTCSessionDescriptionInit { type = sdpType, sdp = sdp.GetString() };
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }

    public class RTCSessionDescription
    {
        public RTCSdpType type { get; set; }
        public SDP sdp { get; set; }
    }

    public class RTCIceCandidateInit
    {
        public string candidate { get; set; }
        public string sdpMid { get; set; }
        public ushort sdpMLineIndex { get; set; }
        public string usernameFragment { get; set; }
    }

    /// <summary>
    /// This only carries the raw candidate text. SIPSorcery's RTCIceCandidate also exposes the
    /// parsed foundation, priority, address, port and candidate type.
    /// </summary>
    public class RTCIceCandidate
    {
        public string candidate { get; set; }
        public string sdpMid { get; set; }
        public ushort sdpMLineIndex { get; set; }
        public string usernameFragment { get; set; }

        public override string ToString() => "candidate:" + candidate;
    }

    public class RTCPeerConnection : RTPSession
    {
        private readonly RTCConfiguration _configuration;
        private readonly List<RTCIceCandidateInit> _remoteCandidates = new List<RTCIceCandidateInit>();

        public RTCPeerConnection() : this(null)
        {
        }

        public RTCPeerConnection(RTCConfiguration configuration, int bindPort = 0, PortRange portRange = null, bool videoAsPrimary = false, ILogger logger = null)
            : base(new RtpSessionConfig
            {
                IsMediaMultiplexed = true,
                IsRtcpMultiplexed = true,
                RtpSecureMediaOption = RtpSecureMediaOptionEnum.None,
                BindAddress = configuration?.X_BindAddress,
                BindPort = bindPort,
                RtpPortRange = portRange
            }, logger)
        {
            _configuration = configuration ?? new RTCConfiguration();
            AcceptRtpFromAny = true;
            OnRtpClosed += _ => SetConnectionState(RTCPeerConnectionState.closed);
        }

        public RTCSignalingState signalingState { get; private set; } = RTCSignalingState.stable;
        public RTCPeerConnectionState connectionState { get; private set; } = RTCPeerConnectionState.@new;
        public RTCIceConnectionState iceConnectionState { get; private set; } = RTCIceConnectionState.@new;
        public RTCSessionDescription localDescription { get; private set; }
        public RTCSessionDescription remoteDescription { get; private set; }
        public bool RequireRenegotiation { get; private set; } = true;
        public MediaStreamTrack AudioRemoteTrack => AudioStream?.RemoteTrack;

        public event Action<RTCPeerConnectionState> onconnectionstatechange;
        public event Action<RTCIceConnectionState> oniceconnectionstatechange;
        public event Action onsignalingstatechange;
        public event Action<RTCIceCandidate> onicecandidate;
#pragma warning disable CS0067 // no ICE here, so no candidate ever fails
        public event Action<RTCIceCandidate, string> onicecandidateerror;
#pragma warning restore CS0067
        public event Action<List<AudioFormat>> OnAudioFormatsNegotiated;

        public override void addTrack(MediaStreamTrack track)
        {
            base.addTrack(track);
            RequireRenegotiation = true;
        }

        public override bool removeTrack(MediaStreamTrack track)
        {
            var removed = base.removeTrack(track);
            if (removed) RequireRenegotiation = true;
            return removed;
        }

        private IPAddress AnnouncedAddress => Config.BindAddress != null && !IPAddress.Any.Equals(Config.BindAddress) ? Config.BindAddress : IPAddress.Loopback;

        /// <summary>
        /// This stub ignores options for both the offer and the answer below. In SIPSorcery,
        /// RTCOfferOptions can ask for an ICE restart or leave candidates out of the generated SDP.
        /// </summary>
        public RTCSessionDescriptionInit createOffer(RTCOfferOptions options = null) =>
            new RTCSessionDescriptionInit { type = RTCSdpType.offer, sdp = CreateOffer(AnnouncedAddress).ToString() };

        public RTCSessionDescriptionInit createAnswer(RTCAnswerOptions options = null) =>
            new RTCSessionDescriptionInit { type = RTCSdpType.answer, sdp = CreateAnswer(AnnouncedAddress).ToString() };

        public Task setLocalDescription(RTCSessionDescriptionInit init)
        {
            localDescription = new RTCSessionDescription { type = init.type, sdp = SDP.ParseSDPDescription(init.sdp) };
            SetSignalingState(init.type == RTCSdpType.offer ? RTCSignalingState.have_local_offer : RTCSignalingState.stable);
            RequireRenegotiation = false;
            if (init.type == RTCSdpType.answer) _ = Connect();
            // Host candidate of the single multiplexed socket.
            var port = GetRtpChannel()?.RTPPort ?? 0;
            // Exactly one candidate is raised, with a fixed foundation and priority, synchronously
            // inside this call, so a handler attached after setLocalDescription never sees it.
            // SIPSorcery raises each candidate as ICE gathering runs in the background.
            onicecandidate?.Invoke(new RTCIceCandidate
            {
                candidate = $"1 1 udp 2130706431 {AnnouncedAddress} {port} typ host",
                sdpMid = localDescription.sdp?.Media.FirstOrDefault()?.MediaID ?? "0",
                sdpMLineIndex = 0
            });
            return Task.CompletedTask;
        }

        public SetDescriptionResultEnum setRemoteDescription(RTCSessionDescriptionInit init)
        {
            var sdp = SDP.ParseSDPDescription(init.sdp);
            var result = SetRemoteDescription(init.type == RTCSdpType.offer ? SdpType.offer : SdpType.answer, sdp);
            if (result != SetDescriptionResultEnum.OK) return result;
            remoteDescription = new RTCSessionDescription { type = init.type, sdp = sdp };
            ApplyRemoteCandidates(sdp);
            SetSignalingState(init.type == RTCSdpType.offer ? RTCSignalingState.have_remote_offer : RTCSignalingState.stable);
            var audioFormats = AudioStream?.RemoteTrack?.Capabilities?
                                          .Where(r => AudioStream.LocalTrack?.Capabilities.Any(l => string.Equals(l.Name(), r.Name(), StringComparison.OrdinalIgnoreCase)) == true)
                                          .Select(f => f.ToAudioFormat()).ToList();
            if (audioFormats?.Count > 0) OnAudioFormatsNegotiated?.Invoke(audioFormats);
            if (init.type == RTCSdpType.answer) _ = Connect();
            return result;
        }

        /// <summary>Remote candidates only replace the media destination (no connectivity checks).</summary>
        public void addIceCandidate(RTCIceCandidateInit candidateInit)
        {
            _remoteCandidates.Add(candidateInit);
            var endPoint = ParseCandidate(candidateInit.candidate);
            if (endPoint == null) return;
            foreach (var stream in AllStreams())
            {
                stream.DestinationEndPoint = endPoint;
                stream.ControlDestinationEndPoint = endPoint;
            }
        }

        /// <summary>
        /// The first UDP candidate of a media section (a=candidate) is where its media goes: with ICE the c= line and the
        /// port of the m= line are only placeholders (IN IP4 0.0.0.0, port 9).
        /// </summary>
        private void ApplyRemoteCandidates(SDP sdp)
        {
            var audioIndex = 0;
            var videoIndex = 0;
            foreach (var media in sdp.Media.Where(m => m.Media == SDPMediaTypesEnum.audio || m.Media == SDPMediaTypesEnum.video))
            {
                MediaStream stream = media.Media == SDPMediaTypesEnum.audio
                    ? AudioStreamList.ElementAtOrDefault(audioIndex++)
                    : VideoStreamList.ElementAtOrDefault(videoIndex++);
                var endPoint = media.ExtraMediaAttributes.Where(a => a.StartsWith("a=candidate:", StringComparison.Ordinal))
                                    .Select(a => ParseCandidate(a.Substring(2))).FirstOrDefault(e => e != null);
                if (stream == null || endPoint == null) continue;
                stream.DestinationEndPoint = endPoint;
                stream.ControlDestinationEndPoint = endPoint;
            }
        }

        /// <summary>RTP end point of "candidate:foundation component protocol priority address port typ ..." (UDP, component 1).</summary>
        private static IPEndPoint ParseCandidate(string candidate)
        {
            var parts = candidate?.Replace("candidate:", string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts == null || parts.Length < 6 || parts[1] != "1" || !string.Equals(parts[2], "udp", StringComparison.OrdinalIgnoreCase) ||
                !IPAddress.TryParse(parts[4], out var address) || !int.TryParse(parts[5], out var port)) return null;
            return new IPEndPoint(address, port);
        }

        /// <summary>
        /// This stub reports connected as soon as Start returns, without any packet from the peer,
        /// and never reports failed or disconnected. SIPSorcery reports connected only after ICE
        /// connectivity checks and the DTLS handshake succeed.
        /// </summary>
        private async Task Connect()
        {
            SetIceState(RTCIceConnectionState.checking);
            SetConnectionState(RTCPeerConnectionState.connecting);
            await Start();
            SetIceState(RTCIceConnectionState.connected);
            SetConnectionState(RTCPeerConnectionState.connected);
        }

        private void SetSignalingState(RTCSignalingState state)
        {
            signalingState = state;
            onsignalingstatechange?.Invoke();
        }

        private void SetIceState(RTCIceConnectionState state)
        {
            if (iceConnectionState == state) return;
            iceConnectionState = state;
            oniceconnectionstatechange?.Invoke(state);
        }

        private void SetConnectionState(RTCPeerConnectionState state)
        {
            if (connectionState == state) return;
            connectionState = state;
            onconnectionstatechange?.Invoke(state);
        }

        public void close() => Close("normal");

        public override void Close(string reason)
        {
            if (IsClosed) return;
            signalingState = RTCSignalingState.closed;
            SetIceState(RTCIceConnectionState.closed);
            base.Close(reason);
        }
    }

    public class RTCOfferOptions
    {
    }

    public class RTCAnswerOptions
    {
    }

    public static class STUNClient
    {
        /// <summary>Sends one RFC 5389 Binding request over UDP and reads the (XOR-)MAPPED-ADDRESS; null on timeout or error.</summary>
        public static async Task<IPEndPoint> GetPublicIPEndPointAsync(string stunServer, int port = 3478, int timeoutMs = 1500)
        {
            try
            {
                var addresses = await Dns.GetHostAddressesAsync(stunServer);
                var server = addresses.FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
                if (server == null) return null;
                using var client = new System.Net.Sockets.UdpClient(System.Net.Sockets.AddressFamily.InterNetwork);
                var request = new byte[20];
                request[1] = 0x01; // Binding request
                NetConvert.ToBuffer(0x2112A442u, request, 4);
                var transactionId = new byte[12];
                System.Security.Cryptography.RandomNumberGenerator.Fill(transactionId);
                Buffer.BlockCopy(transactionId, 0, request, 8, 12);
                await client.SendAsync(request, request.Length, new IPEndPoint(server, port));
                var receive = client.ReceiveAsync();
                if (await Task.WhenAny(receive, Task.Delay(timeoutMs)) != receive) return null;
                var response = receive.Result.Buffer;
                var offset = 20;
                while (offset + 4 <= response.Length)
                {
                    var type = NetConvert.ParseUInt16(response, offset);
                    var length = NetConvert.ParseUInt16(response, offset + 2);
                    if (offset + 4 + length > response.Length || length < 8) break;
                    if ((type == 0x0020 || type == 0x0001) && response[offset + 5] == 0x01)
                    {
                        var xor = type == 0x0020;
                        var mappedPort = NetConvert.ParseUInt16(response, offset + 6) ^ (xor ? 0x2112 : 0);
                        var ip = new byte[4];
                        for (var i = 0; i < 4; i++) ip[i] = (byte)(response[offset + 8 + i] ^ (xor ? request[4 + i] : 0));
                        return new IPEndPoint(new IPAddress(ip), mappedPort);
                    }

                    offset += 4 + length + (4 - length % 4) % 4;
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
