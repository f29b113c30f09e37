// Stand-in for SIPSorcery (SIPSorcery.Net.RTPSession, RTPChannel, MediaStreamTrack and the fork's
// SIPSorcery.net.RTP.AudioStream/VideoStream; not served by NuGet in the forked form the parts use).
// RTP and RTCP really go over UDP sockets; SRTP/DTLS keying is not done (see RtpSecureMediaOptionEnum).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using SIPSorcery.Net;
using SIPSorcery.net.RTP;
using SIPSorcery.Sys;
using SIPSorceryMedia.Abstractions;

namespace SIPSorcery.Net
{
    public enum RtpSecureMediaOptionEnum { None, Off = None, RTP_AVP = None, DtlsSrtp, SdpCryptoNegotiation, SRTP = SdpCryptoNegotiation, Preset }

    public enum SdpType { answer, offer, pranswer, rollback }

    public enum SetDescriptionResultEnum { OK, Error, NoRemoteMedia, AudioIncompatible, VideoIncompatible, NoMatchingMediaType, WrongSdpTypeOfferAfterOffer, DtlsFingerprintMissing, DtlsFingerprintDigestNotSupported }

    public enum RTPChannelSocketsEnum { RTP = 0, Control = 1 }

    public class RtpSessionConfig
    {
        public bool IsMediaMultiplexed { get; set; }
        public bool IsRtcpMultiplexed { get; set; }
        public RtpSecureMediaOptionEnum RtpSecureMediaOption { get; set; }
        public IPAddress BindAddress { get; set; }
        public int BindPort { get; set; }
        public PortRange RtpPortRange { get; set; }
        public IPAddress ExternalAddress { get; set; }
    }

    public class MediaStreamTrack
    {
        public SDPMediaTypesEnum Kind { get; }
        public bool IsRemote { get; set; }
        public MediaStreamStatusEnum StreamStatus { get; set; } = MediaStreamStatusEnum.SendRecv;
        public List<SDPAudioVideoMediaFormat> Capabilities { get; set; }
        public List<string> ExtraMediaAttributes { get; } = new List<string>();
        public uint Ssrc { get; set; }
        public uint MaximumBandwidth { get; set; }
        public string StreamLabel { get; set; }
        public SDPMediaContentTypeEnum ContentType { get; set; } = SDPMediaContentTypeEnum.none;
        public Dictionary<int, RTPHeaderExtension> HeaderExtensions { get; } = new Dictionary<int, RTPHeaderExtension>();

        public MediaStreamTrack(SDPMediaTypesEnum kind, bool isRemote, List<SDPAudioVideoMediaFormat> capabilities, MediaStreamStatusEnum streamStatus = MediaStreamStatusEnum.SendRecv)
        {
            Kind = kind;
            IsRemote = isRemote;
            Capabilities = capabilities ?? new List<SDPAudioVideoMediaFormat>();
            StreamStatus = streamStatus;
            if (!isRemote) Ssrc = Crypto.GetRandomUInt();
        }

        public MediaStreamTrack(AudioFormat format, MediaStreamStatusEnum streamStatus = MediaStreamStatusEnum.SendRecv, bool isRemote = false)
            : this(SDPMediaTypesEnum.audio, isRemote, new List<SDPAudioVideoMediaFormat> { new SDPAudioVideoMediaFormat(format) }, streamStatus)
        {
        }

        public MediaStreamTrack(List<AudioFormat> formats, MediaStreamStatusEnum streamStatus = MediaStreamStatusEnum.SendRecv, bool isRemote = false)
            : this(SDPMediaTypesEnum.audio, isRemote, formats.Select(f => new SDPAudioVideoMediaFormat(f)).ToList(), streamStatus)
        {
        }

        /// <param name="isScreenSharing">Kept as IsScreenSharing; the track is announced like any other video track.</param>
        public MediaStreamTrack(List<VideoFormat> formats, MediaStreamStatusEnum streamStatus = MediaStreamStatusEnum.SendRecv, bool isScreenSharing = false)
            : this(SDPMediaTypesEnum.video, false, formats.Select(f => new SDPAudioVideoMediaFormat(f)).ToList(), streamStatus)
        {
            IsScreenSharing = isScreenSharing;
        }

        public bool IsScreenSharing { get; }

        public MediaStreamTrack(VideoFormat format, SDPMediaContentTypeEnum contentType, string streamLabel, MediaStreamStatusEnum streamStatus = MediaStreamStatusEnum.SendRecv)
            : this(SDPMediaTypesEnum.video, false, new List<SDPAudioVideoMediaFormat> { new SDPAudioVideoMediaFormat(format) }, streamStatus)
        {
            ContentType = contentType;
            StreamLabel = streamLabel;
        }

        public bool IsPayloadIDMatch(int payloadID) => Capabilities?.Any(x => x.ID == payloadID) == true;

        public SDPAudioVideoMediaFormat? GetFormatForPayloadID(int payloadID)
        {
            foreach (var format in Capabilities ?? new List<SDPAudioVideoMediaFormat>())
                if (format.ID == payloadID) return format;
            return null;
        }
    }

    /// <summary>UDP sockets of one media stream: RTP, and RTCP on the next port unless multiplexed.</summary>
    public class RTPChannel : IDisposable
    {
        private readonly Socket _rtpSocket;
        private readonly Socket _controlSocket;
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private bool _started;

        public event Action<int, IPEndPoint, byte[]> OnRTPDataReceived;
        public event Action<int, IPEndPoint, byte[]> OnControlDataReceived;
        public event Action<string> OnClosed;
        public event Action<STUNMessage, IPEndPoint, bool> OnStunMessageReceived;

        public int RTPPort { get; }
        public int ControlPort { get; }
        public IPEndPoint RTPLocalEndPoint => (IPEndPoint)_rtpSocket.LocalEndPoint;
        public bool IsClosed { get; private set; }

        public RTPChannel(bool createControlSocket, IPAddress bindAddress, int bindPort = 0, PortRange rtpPortRange = null)
        {
            bindAddress ??= IPAddress.Any;
            for (var attempt = 0; ; attempt++)
            {
                var port = bindPort != 0 ? bindPort : rtpPortRange?.GetNextPort() ?? 0;
                if (createControlSocket && port % 2 == 1 && bindPort == 0 && rtpPortRange != null) continue;
                Socket rtp = null, control = null;
                try
                {
                    rtp = new Socket(bindAddress.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                    rtp.Bind(new IPEndPoint(bindAddress, port));
                    var rtpPort = ((IPEndPoint)rtp.LocalEndPoint).Port;
                    if (createControlSocket)
                    {
                        control = new Socket(bindAddress.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                        control.Bind(new IPEndPoint(bindAddress, rtpPort + 1));
                    }

                    _rtpSocket = rtp;
                    _controlSocket = control;
                    RTPPort = rtpPort;
                    ControlPort = control != null ? rtpPort + 1 : rtpPort;
                    break;
                }
                catch (SocketException) when (attempt < 20 && bindPort == 0)
                {
                    rtp?.Dispose();
                    control?.Dispose();
                }
            }
        }

        public void Start()
        {
            if (_started) return;
            _started = true;
            _ = ReceiveLoop(_rtpSocket, false);
            if (_controlSocket != null) _ = ReceiveLoop(_controlSocket, true);
        }

        private async Task ReceiveLoop(Socket socket, bool isControl)
        {
            var buffer = new byte[65535];
            var localPort = ((IPEndPoint)socket.LocalEndPoint).Port;
            while (!_cts.IsCancellationRequested)
            {
                SocketReceiveFromResult result;
                try
                {
                    result = await socket.ReceiveFromAsync(buffer, SocketFlags.None, new IPEndPoint(socket.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0), _cts.Token);
                }
                catch (OperationCanceledException) { break; }
                catch (ObjectDisposedException) { break; }
                catch (SocketException) { continue; }

                var data = buffer.AsSpan(0, result.ReceivedBytes).ToArray();
                var remote = (IPEndPoint)result.RemoteEndPoint;
                try
                {
                    if (STUNMessage.IsStun(data)) OnStunMessageReceived?.Invoke(STUNMessage.ParseSTUNMessage(data, data.Length), remote, false);
                    else if (isControl) OnControlDataReceived?.Invoke(localPort, remote, data);
                    else OnRTPDataReceived?.Invoke(localPort, remote, data);
                }
                catch (Exception)
                {
                    // A failing handler must not stop the socket.
                }
            }
        }

        public SocketError Send(RTPChannelSocketsEnum sendOn, IPEndPoint destination, byte[] buffer)
        {
            if (IsClosed || destination == null) return SocketError.Disconnecting;
            var socket = sendOn == RTPChannelSocketsEnum.Control && _controlSocket != null ? _controlSocket : _rtpSocket;
            try
            {
                socket.SendTo(buffer, destination);
                return SocketError.Success;
            }
            catch (SocketException e)
            {
                return e.SocketErrorCode;
            }
        }

        public void Close(string reason)
        {
            if (IsClosed) return;
            IsClosed = true;
            _cts.Cancel();
            _rtpSocket.Dispose();
            _controlSocket?.Dispose();
            OnClosed?.Invoke(reason);
        }

        public void Dispose() => Close(null);
    }
}

namespace SIPSorcery.net.RTP
{
    /// <summary>RFC 8285 header extension announced with a=extmap.</summary>
    public class RTPHeaderExtension
    {
        public RTPHeaderExtension(int id, string uri)
        {
            Id = id;
            Uri = uri;
        }

        public int Id { get; }
        public string Uri { get; }
    }

    public abstract class MediaStream
    {
        private readonly Func<RTPChannel> _channel;
        private ushort _seqNum = (ushort)Crypto.GetRandomInt(0, ushort.MaxValue);
        private uint _timestamp = Crypto.GetRandomUInt();

        internal uint PacketsSent;
        internal uint OctetsSent;
        internal uint PacketsReceived;
        internal ushort HighestSeqReceived;
        internal DateTime LastReceived = DateTime.MinValue;

        protected MediaStream(int index, SDPMediaTypesEnum mediaType, Func<RTPChannel> channel)
        {
            Index = index;
            MediaType = mediaType;
            _channel = channel;
        }

        public int Index { get; }
        public SDPMediaTypesEnum MediaType { get; }
        public MediaStreamTrack LocalTrack { get; set; }
        public MediaStreamTrack RemoteTrack { get; set; }
        public IPEndPoint DestinationEndPoint { get; set; }
        public IPEndPoint ControlDestinationEndPoint { get; set; }
        public RTPChannel Channel => _channel();

        public void SendRtpRaw(RTPPacket packet)
        {
            var channel = Channel;
            if (channel == null || DestinationEndPoint == null) return;
            var bytes = packet.GetBytes();
            if (channel.Send(RTPChannelSocketsEnum.RTP, DestinationEndPoint, bytes) == SocketError.Success)
            {
                PacketsSent++;
                OctetsSent += (uint)(packet.Payload?.Length ?? 0);
            }
        }

        public void SendRtcpRaw(byte[] buffer)
        {
            var destination = ControlDestinationEndPoint ?? DestinationEndPoint;
            Channel?.Send(RTPChannelSocketsEnum.Control, destination, buffer);
        }

        public void SendRtcpFeedback(RTCPFeedback feedback) => SendRtcpRaw(feedback.GetBytes());

        /// <summary>Sends one payload as a single RTP packet with the first local format.</summary>
        public void SendAudioFrame(uint durationRtpUnits, int payloadType, byte[] sample)
        {
            // The whole sample always goes out as one RTP packet, whatever its length;
            // SIPSorcery's SendAudioFrame splits a buffer longer than its RTP maximum payload
            // across several packets that share one timestamp.
            var packet = new RTPPacket
            {
                Header = { SyncSource = LocalTrack?.Ssrc ?? 0, SequenceNumber = _seqNum++, Timestamp = _timestamp, PayloadType = payloadType, PayloadSize = sample.Length },
                Payload = sample
            };
            _timestamp += durationRtpUnits;
            SendRtpRaw(packet);
        }
    }

    public class AudioStream : MediaStream
    {
        public AudioStream(int index, Func<RTPChannel> channel) : base(index, SDPMediaTypesEnum.audio, channel)
        {
        }
    }

    public class VideoStream : MediaStream
    {
        public VideoStream(int index, Func<RTPChannel> channel) : base(index, SDPMediaTypesEnum.video, channel)
        {
        }
    }
}
