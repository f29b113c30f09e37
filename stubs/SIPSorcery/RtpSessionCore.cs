// Stand-in for SIPSorcery (SIPSorcery.Net.RTPSession in the fork the parts use: per-stream-index events,
// raw send methods and report events; not served by NuGet). Media goes over real UDP sockets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using SIPSorcery.net.RTP;
using SIPSorcery.Sys;
using SIPSorceryMedia.Abstractions;

namespace SIPSorcery.Net
{
    public class RTPSession : IDisposable
    {
        public const int RTCP_REPORT_INTERVAL_MS = 5000;
        public const int NO_RTP_TIMEOUT_SECONDS = 35;

        private readonly RtpSessionConfig _config;
        protected readonly ILogger Logger;
        private readonly Dictionary<MediaStream, RTPChannel> _channels = new Dictionary<MediaStream, RTPChannel>();
        private RTPChannel _sharedChannel;
        private Timer _reportTimer;
        private readonly Dictionary<(int, SDPMediaTypesEnum), H264Depacketiser> _depacketisers = new Dictionary<(int, SDPMediaTypesEnum), H264Depacketiser>();
        private readonly HashSet<SDPMediaTypesEnum> _timedOut = new HashSet<SDPMediaTypesEnum>();

        public RTPSession(RtpSessionConfig config, ILogger logger = null)
        {
            _config = config ?? new RtpSessionConfig();
            Logger = logger ?? NullLogger.Instance;
        }

        public RTPSession(bool isMediaMultiplexed, bool isRtcpMultiplexed, bool isSecure, IPAddress bindAddress = null, int bindPort = 0, PortRange portRange = null)
            : this(new RtpSessionConfig
            {
                IsMediaMultiplexed = isMediaMultiplexed,
                IsRtcpMultiplexed = isRtcpMultiplexed,
                RtpSecureMediaOption = isSecure ? RtpSecureMediaOptionEnum.DtlsSrtp : RtpSecureMediaOptionEnum.None,
                BindAddress = bindAddress,
                BindPort = bindPort,
                RtpPortRange = portRange
            })
        {
        }

        public List<AudioStream> AudioStreamList { get; } = new List<AudioStream>();
        public List<VideoStream> VideoStreamList { get; } = new List<VideoStream>();
        public AudioStream AudioStream => AudioStreamList.FirstOrDefault();
        public VideoStream VideoStream => VideoStreamList.FirstOrDefault();
        public bool HasAudio => AudioStreamList.Any(x => x.LocalTrack != null);
        public bool HasVideo => VideoStreamList.Any(x => x.LocalTrack != null);
        public SDP RemoteDescription { get; protected set; }
        public SDP LocalDescription { get; protected set; }
        public bool AcceptRtpFromAny { get; set; }
        public bool IsClosed { get; private set; }
        public bool IsStarted { get; private set; }
        public bool IsSecure => _config.RtpSecureMediaOption != RtpSecureMediaOptionEnum.None;
        public RtpSessionConfig Config => _config;

        public event Action<int, IPEndPoint, SDPMediaTypesEnum, RTPPacket> OnRtpPacketReceivedByIndex;
        public event Action<IPEndPoint, SDPMediaTypesEnum, RTPPacket> OnRtpPacketReceived;
        public event Action<int, IPEndPoint, uint, byte[], VideoFormat> OnVideoFrameReceivedByIndex;
        public event Action<int, IPEndPoint, SDPMediaTypesEnum, RTCPCompoundPacket> OnReceiveReportByIndex;
        public event Action<int, SDPMediaTypesEnum, RTCPCompoundPacket> OnReportReadyToSendByIndex;
        public event Action<int, SDPMediaTypesEnum> OnSsrcChangedByIndex;
        public event Action<int, IPEndPoint, SDPMediaTypesEnum, RtxRtpPacket> OnRtxRtpPacketReceivedByIndex;
        public event Action<SDPMediaTypesEnum> OnTimeout;
        public event Action<string> OnRtpClosed;

        public virtual void addTrack(MediaStreamTrack track)
        {
            if (track.Kind == SDPMediaTypesEnum.audio)
            {
                var stream = AudioStreamList.FirstOrDefault(x => x.LocalTrack == null);
                if (stream == null)
                {
                    AudioStream created = null;
                    created = new AudioStream(AudioStreamList.Count, () => GetChannel(created));
                    AudioStreamList.Add(created);
                    stream = created;
                }

                stream.LocalTrack = track;
            }
            else if (track.Kind == SDPMediaTypesEnum.video)
            {
                VideoStream stream = VideoStreamList.FirstOrDefault(x => x.LocalTrack == null);
                if (stream == null)
                {
                    VideoStream created = null;
                    created = new VideoStream(VideoStreamList.Count, () => GetChannel(created));
                    VideoStreamList.Add(created);
                    stream = created;
                }

                stream.LocalTrack = track;
            }
        }

        public virtual bool removeTrack(MediaStreamTrack track)
        {
            foreach (var stream in AllStreams().Where(s => s.LocalTrack == track))
            {
                stream.LocalTrack = null;
                return true;
            }

            return false;
        }

        protected IEnumerable<MediaStream> AllStreams() => AudioStreamList.Cast<MediaStream>().Concat(VideoStreamList);

        private RTPChannel GetChannel(MediaStream stream)
        {
            if (stream == null || IsClosed) return null;
            lock (_channels)
            {
                if (_config.IsMediaMultiplexed)
                    return _sharedChannel ??= StartChannel(CreateRtpChannel());
                if (!_channels.TryGetValue(stream, out var channel))
                    _channels[stream] = channel = StartChannel(CreateRtpChannel());
                return channel;
            }
        }

        private RTPChannel StartChannel(RTPChannel channel)
        {
            if (IsStarted) channel.Start();
            return channel;
        }

        /// <summary>Creates the sockets of one stream and wires received data to OnReceive.</summary>
        protected virtual RTPChannel CreateRtpChannel()
        {
            var channel = new RTPChannel(!_config.IsRtcpMultiplexed, _config.BindAddress, _config.BindPort, _config.RtpPortRange);
            channel.OnRTPDataReceived += OnReceive;
            channel.OnControlDataReceived += OnReceive;
            channel.OnClosed += reason => { };
            return channel;
        }

        public RTPChannel GetRtpChannel() => GetChannel(AllStreams().FirstOrDefault());

        public virtual SDP CreateOffer(IPAddress connectionAddress) => BuildDescription(connectionAddress, null);

        /// <summary>Answers the remote offer with the local formats both sides support (remote payload IDs kept).</summary>
        public virtual SDP CreateAnswer(IPAddress connectionAddress)
        {
            if (RemoteDescription == null)
                throw new ApplicationException("The remote description must be set before an answer can be created.");
            return BuildDescription(connectionAddress, RemoteDescription);
        }

        private SDP BuildDescription(IPAddress connectionAddress, SDP remote)
        {
            var address = connectionAddress ?? _config.ExternalAddress ?? (_config.BindAddress == null || IPAddress.Any.Equals(_config.BindAddress) ? IPAddress.Loopback : _config.BindAddress);
            var sdp = new SDP(address) { Connection = new SDPConnectionInformation(address) };
            var audioIndex = 0;
            var videoIndex = 0;
            var remoteMedia = remote?.Media.Where(m => m.Media == SDPMediaTypesEnum.audio || m.Media == SDPMediaTypesEnum.video).ToList()
                              ?? AllStreams().Where(s => s.LocalTrack != null).Select(s => (SDPMediaAnnouncement)null).ToList();
            var localStreams = AllStreams().Where(s => s.LocalTrack != null).ToList();
            for (var i = 0; i < remoteMedia.Count; i++)
            {
                var offered = remoteMedia[i];
                MediaStream stream;
                if (offered == null)
                    stream = localStreams[i];
                else
                    stream = offered.Media == SDPMediaTypesEnum.audio
                        ? AudioStreamList.ElementAtOrDefault(audioIndex++)
                        : VideoStreamList.ElementAtOrDefault(videoIndex++);

                var kind = offered?.Media ?? stream.MediaType;
                var local = stream?.LocalTrack;
                var formats = local?.Capabilities ?? new List<SDPAudioVideoMediaFormat>();
                if (offered != null)
                {
                    formats = offered.MediaFormats.Values
                                     .Where(r => formats.Any(l => string.Equals(l.Name(), r.Name(), StringComparison.OrdinalIgnoreCase) && l.ClockRate() == r.ClockRate()))
                                     .ToList();
                }

                var channel = local != null && formats.Count > 0 ? GetChannel(stream) : null;
                var announcement = new SDPMediaAnnouncement(kind, channel?.RTPPort ?? 0, formats)
                {
                    Transport = IsSecure ? "RTP/SAVP" : "RTP/AVP",
                    MediaStreamStatus = local?.StreamStatus ?? MediaStreamStatusEnum.Inactive,
                    StreamLabel = local?.StreamLabel,
                    ContentType = local?.ContentType ?? SDPMediaContentTypeEnum.none,
                    MediaID = offered?.MediaID
                };
                if (channel != null && channel.ControlPort != channel.RTPPort)
                    announcement.ExtraMediaAttributes.Add($"a=rtcp:{channel.ControlPort}");
                if (local != null)
                {
                    announcement.ExtraMediaAttributes.AddRange(local.ExtraMediaAttributes);
                    announcement.ExtraMediaAttributes.Add($"a=ssrc:{local.Ssrc} cname:{sdp.SessionId}");
                }

                if (offered?.BfcpMediaFormat != null) continue;
                sdp.Media.Add(announcement);
            }

            LocalDescription = sdp;
            return sdp;
        }

        /// <summary>Takes the remote streams: their formats become the remote tracks, c= and port the destinations.</summary>
        public virtual SetDescriptionResultEnum SetRemoteDescription(SdpType sdpType, SDP sessionDescription)
        {
            if (sessionDescription == null) return SetDescriptionResultEnum.Error;
            var rtpMedia = sessionDescription.Media.Where(m => m.Media == SDPMediaTypesEnum.audio || m.Media == SDPMediaTypesEnum.video).ToList();
            if (rtpMedia.Count == 0) return SetDescriptionResultEnum.NoRemoteMedia;

            var audioIndex = 0;
            var videoIndex = 0;
            foreach (var media in rtpMedia)
            {
                MediaStream stream;
                if (media.Media == SDPMediaTypesEnum.audio)
                {
                    if (audioIndex >= AudioStreamList.Count)
                    {
                        AudioStream created = null;
                        created = new AudioStream(AudioStreamList.Count, () => GetChannel(created));
                        AudioStreamList.Add(created);
                    }

                    stream = AudioStreamList[audioIndex++];
                }
                else
                {
                    if (videoIndex >= VideoStreamList.Count)
                    {
                        VideoStream created = null;
                        created = new VideoStream(VideoStreamList.Count, () => GetChannel(created));
                        VideoStreamList.Add(created);
                    }

                    stream = VideoStreamList[videoIndex++];
                }

                if (stream.LocalTrack != null && media.Port != 0 &&
                    !media.MediaFormats.Values.Any(r => stream.LocalTrack.Capabilities.Any(l => string.Equals(l.Name(), r.Name(), StringComparison.OrdinalIgnoreCase))))
                    return media.Media == SDPMediaTypesEnum.audio ? SetDescriptionResultEnum.AudioIncompatible : SetDescriptionResultEnum.VideoIncompatible;

                var remoteTrack = new MediaStreamTrack(media.Media, true, media.MediaFormats.Values.ToList(), media.MediaStreamStatus ?? MediaStreamStatusEnum.SendRecv)
                {
                    StreamLabel = media.StreamLabel,
                    ContentType = media.ContentType,
                    Ssrc = stream.RemoteTrack?.Ssrc ?? 0
                };
                var ssrcLine = media.ExtraMediaAttributes.FirstOrDefault(a => a.StartsWith("a=ssrc:", StringComparison.Ordinal));
                if (ssrcLine != null && uint.TryParse(ssrcLine.Substring(7).Split(' ')[0], out var ssrc)) remoteTrack.Ssrc = ssrc;
                foreach (var ext in media.ExtraMediaAttributes.Where(a => a.StartsWith("a=extmap:", StringComparison.Ordinal)))
                {
                    var parts = ext.Substring(9).Split(' ');
                    if (parts.Length > 1 && int.TryParse(parts[0].Split('/')[0], out var id))
                        remoteTrack.HeaderExtensions[id] = new RTPHeaderExtension(id, parts[1]);
                }

                stream.RemoteTrack = remoteTrack;

                var connection = media.Connection?.ConnectionAddress ?? sessionDescription.Connection?.ConnectionAddress;
                if (media.Port != 0 && IPAddress.TryParse(connection, out var address))
                {
                    stream.DestinationEndPoint = new IPEndPoint(address, media.Port);
                    var rtcpLine = media.ExtraMediaAttributes.FirstOrDefault(a => a.StartsWith("a=rtcp:", StringComparison.Ordinal));
                    var rtcpPort = rtcpLine != null && int.TryParse(rtcpLine.Substring(7).Split(' ')[0], out var p) ? p
                        : _config.IsRtcpMultiplexed ? media.Port : media.Port + 1;
                    stream.ControlDestinationEndPoint = new IPEndPoint(address, rtcpPort);
                }
            }

            RemoteDescription = sessionDescription;
            return SetDescriptionResultEnum.OK;
        }

        public virtual Task Start()
        {
            if (IsStarted || IsClosed) return Task.CompletedTask;
            IsStarted = true;
            lock (_channels)
            {
                foreach (var channel in _channels.Values) channel.Start();
                _sharedChannel?.Start();
            }

            foreach (var stream in AllStreams().Where(s => s.LocalTrack != null)) GetChannel(stream)?.Start();
            foreach (var stream in AllStreams()) stream.LastReceived = DateTime.UtcNow;
            // The report timer fires at a fixed 5 second period in this stub, whereas the
            // SIPSorcery RTCP session randomises each interval around that value, as RFC 3550
            // asks.
            _reportTimer = new Timer(_ => OnReportTimer(), null, RTCP_REPORT_INTERVAL_MS, RTCP_REPORT_INTERVAL_MS);
            return Task.CompletedTask;
        }

        private void OnReportTimer()
        {
            if (IsClosed) return;
            foreach (var stream in AllStreams().Where(s => s.LocalTrack != null).ToList())
            {
                var samples = new List<ReceptionReportSample>();
                if (stream.RemoteTrack != null && stream.PacketsReceived > 0)
                    samples.Add(new ReceptionReportSample(stream.RemoteTrack.Ssrc, 0, 0, stream.HighestSeqReceived, 0, 0, 0));
                // The sender report's RTP timestamp is always 0 and the SDES CNAME is the fixed
                // text "sipsorcery" here, whereas the library puts in the stream's current RTP
                // timestamp and a CNAME created for each session.
                var report = stream.PacketsSent > 0
                    ? new RTCPCompoundPacket(new RTCPSenderReport(stream.LocalTrack.Ssrc, NtpNow(), 0, stream.PacketsSent, stream.OctetsSent, samples), new RTCPSDesReport(stream.LocalTrack.Ssrc, "sipsorcery"))
                    : new RTCPCompoundPacket(new RTCPReceiverReport(stream.LocalTrack.Ssrc, samples), new RTCPSDesReport(stream.LocalTrack.Ssrc, "sipsorcery"));
                if (OnReportReadyToSendByIndex != null)
                    OnReportReadyToSendByIndex(stream.Index, stream.MediaType, report);
                else
                    stream.SendRtcpRaw(report.GetBytes());

                if (DateTime.UtcNow - stream.LastReceived > TimeSpan.FromSeconds(NO_RTP_TIMEOUT_SECONDS) && _timedOut.Add(stream.MediaType))
                    OnTimeout?.Invoke(stream.MediaType);
            }
        }

        private static ulong NtpNow()
        {
            var now = DateTime.UtcNow - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var seconds = (ulong)now.TotalSeconds;
            var fraction = (ulong)((now.TotalSeconds - seconds) * uint.MaxValue);
            return (seconds << 32) | fraction;
        }

        /// <summary>Demultiplexes one datagram: RTCP (payload types 200-206) or RTP, matched to a stream by SSRC or payload type.</summary>
        protected void OnReceive(int localPort, IPEndPoint remoteEndPoint, byte[] buffer)
        {
            if (IsClosed || buffer == null || buffer.Length < 4) return;
            if ((buffer[0] >> 6) != 2) return; // STUN/DTLS are not RTP

            if (buffer[1] >= 200 && buffer[1] <= 206)
            {
                var compound = new RTCPCompoundPacket(buffer);
                var ssrc = compound.SenderReport?.SSRC ?? compound.ReceiverReport?.SSRC ?? compound.Feedback?.SenderSSRC ?? compound.Bye?.SSRC ?? 0;
                var stream = AllStreams().FirstOrDefault(s => s.RemoteTrack != null && s.RemoteTrack.Ssrc == ssrc)
                             ?? AllStreams().FirstOrDefault(s => s.Channel?.ControlPort == localPort || s.Channel?.RTPPort == localPort);
                if (stream == null) return;
                OnReceiveReportByIndex?.Invoke(stream.Index, remoteEndPoint, stream.MediaType, compound);
                if (compound.Bye != null) Close("RTCP BYE received");
                return;
            }

            var packet = new RTPPacket(buffer);
            var target = AllStreams().FirstOrDefault(s => s.RemoteTrack != null && s.RemoteTrack.Ssrc == packet.Header.SyncSource && s.RemoteTrack.Ssrc != 0)
                         ?? AllStreams().FirstOrDefault(s => (s.RemoteTrack?.IsPayloadIDMatch(packet.Header.PayloadType) ?? s.LocalTrack?.IsPayloadIDMatch(packet.Header.PayloadType)) == true
                                                             && (s.Channel?.RTPPort == localPort || _config.IsMediaMultiplexed));
            if (target == null) return;
            if (!AcceptRtpFromAny && target.DestinationEndPoint != null && !target.DestinationEndPoint.Equals(remoteEndPoint)) return;

            packet.Header.ReceivedTime = DateTime.Now;
            target.LastReceived = DateTime.UtcNow;
            target.PacketsReceived++;
            target.HighestSeqReceived = packet.Header.SequenceNumber;
            if (target.RemoteTrack == null)
                target.RemoteTrack = new MediaStreamTrack(target.MediaType, true, target.LocalTrack?.Capabilities);
            if (target.RemoteTrack.Ssrc != packet.Header.SyncSource)
            {
                var hadSsrc = target.RemoteTrack.Ssrc != 0;
                target.RemoteTrack.Ssrc = packet.Header.SyncSource;
                if (hadSsrc) OnSsrcChangedByIndex?.Invoke(target.Index, target.MediaType);
            }

            OnRtpPacketReceivedByIndex?.Invoke(target.Index, remoteEndPoint, target.MediaType, packet);
            OnRtpPacketReceived?.Invoke(remoteEndPoint, target.MediaType, packet);

            if (target.MediaType == SDPMediaTypesEnum.video && OnVideoFrameReceivedByIndex != null)
            {
                var format = (target.RemoteTrack.GetFormatForPayloadID(packet.Header.PayloadType) ?? target.LocalTrack?.GetFormatForPayloadID(packet.Header.PayloadType))?.ToVideoFormat();
                if (format?.Codec == VideoCodecsEnum.H264)
                {
                    H264Depacketiser depacketiser;
                    lock (_depacketisers)
                        if (!_depacketisers.TryGetValue((target.Index, target.MediaType), out depacketiser))
                            _depacketisers[(target.Index, target.MediaType)] = depacketiser = new H264Depacketiser();
                    var frame = depacketiser.ProcessPacket(packet);
                    if (frame != null)
                        OnVideoFrameReceivedByIndex(target.Index, remoteEndPoint, packet.Header.Timestamp, frame, format.Value);
                }
            }
        }

        public Task SendRtpRaw(int index, SDPMediaTypesEnum mediaType, RTPPacket packet)
        {
            GetStream(index, mediaType)?.SendRtpRaw(packet);
            return Task.CompletedTask;
        }

        public Task RetransmitRtpRaw(SDPMediaTypesEnum mediaType, RTPPacket packet)
        {
            var stream = AllStreams().FirstOrDefault(s => s.MediaType == mediaType && s.LocalTrack?.Ssrc == packet.Header.SyncSource)
                         ?? AllStreams().FirstOrDefault(s => s.MediaType == mediaType);
            stream?.SendRtpRaw(packet);
            return Task.CompletedTask;
        }

        public void SendRtcpRaw(int index, SDPMediaTypesEnum mediaType, byte[] buffer) => GetStream(index, mediaType)?.SendRtcpRaw(buffer);

        /// <summary>Sends an encoded audio sample with the payload type of the first negotiated audio format.</summary>
        public void SendAudio(uint durationRtpUnits, byte[] sample)
        {
            var stream = AudioStream;
            if (stream?.LocalTrack == null) return;
            var format = stream.RemoteTrack?.Capabilities?.FirstOrDefault(r => stream.LocalTrack.Capabilities.Any(l => string.Equals(l.Name(), r.Name(), StringComparison.OrdinalIgnoreCase)))
                         ?? stream.LocalTrack.Capabilities.First();
            stream.SendAudioFrame(durationRtpUnits, format.ID, sample);
        }

        private MediaStream GetStream(int index, SDPMediaTypesEnum mediaType) =>
            mediaType == SDPMediaTypesEnum.audio ? AudioStreamList.ElementAtOrDefault(index) : VideoStreamList.ElementAtOrDefault(index);

        public virtual void Close(string reason)
        {
            if (IsClosed) return;
            IsClosed = true;
            _reportTimer?.Dispose();
            foreach (var stream in AllStreams().Where(s => s.LocalTrack != null && s.DestinationEndPoint != null))
            {
                try
                {
                    var bye = new RTCPCompoundPacket(new RTCPReceiverReport(stream.LocalTrack.Ssrc, null), null) { Bye = new RTCPBye(stream.LocalTrack.Ssrc, reason) };
                    stream.SendRtcpRaw(bye.GetBytes());
                }
                catch (Exception e)
                {
                    Logger.LogDebug(e, "RTCP BYE not sent");
                }
            }

            lock (_channels)
            {
                foreach (var channel in _channels.Values) channel.Close(reason);
                _sharedChannel?.Close(reason);
            }

            OnRtpClosed?.Invoke(reason);
        }

        public virtual void Dispose() => Close("disposed");
    }

    /// <summary>Rebuilds Annex B H264 access units from RFC 6184 single NAL, STAP-A and FU-A packets.</summary>
    internal class H264Depacketiser
    {
        private static readonly byte[] StartCode = { 0, 0, 0, 1 };
        private readonly List<byte> _frame = new List<byte>();

        public byte[] ProcessPacket(RTPPacket packet)
        {
            var payload = packet.Payload;
            if (payload == null || payload.Length == 0) return null;
            var type = payload[0] & 0x1f;
            if (type >= 1 && type <= 23)
            {
                _frame.AddRange(StartCode);
                _frame.AddRange(payload);
            }
            else if (type == 24)
            {
                var offset = 1;
                while (offset + 2 <= payload.Length)
                {
                    var size = (payload[offset] << 8) | payload[offset + 1];
                    offset += 2;
                    if (offset + size > payload.Length) break;
                    _frame.AddRange(StartCode);
                    _frame.AddRange(payload.Skip(offset).Take(size));
                    offset += size;
                }
            }
            else if (type == 28 && payload.Length > 2)
            {
                if ((payload[1] & 0x80) != 0)
                {
                    _frame.AddRange(StartCode);
                    _frame.Add((byte)((payload[0] & 0xe0) | (payload[1] & 0x1f)));
                }

                _frame.AddRange(payload.Skip(2));
            }

            if (packet.Header.MarkerBit != 1) return null;
            var frame = _frame.ToArray();
            _frame.Clear();
            return frame;
        }
    }
}
