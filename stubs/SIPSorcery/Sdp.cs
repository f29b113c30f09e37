// Stand-in for SIPSorcery (SIPSorcery.Net SDP types; not served by NuGet in the forked form the parts use).
// Parses and writes the RFC 4566 lines the parts read: v, o, s, c, t, m, a=rtpmap, a=fmtp, a=rtcp-fb,
// a=crypto, a=label, a=content, a=mid, a=sendrecv/sendonly/recvonly/inactive, and BFCP attributes (RFC 4583).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using SIPSorceryMedia.Abstractions;

namespace SIPSorcery.Net
{
    public enum SDPMediaTypesEnum { audio = 1, video = 2, application = 3, data = 4, control = 5, image = 6, message = 7, invalid = 0 }

    public enum SDPMediaContentTypeEnum { none, main, slides, alt, speaker, sl }

    public enum MediaStreamStatusEnum { SendRecv, SendOnly, RecvOnly, Inactive }

    public class SDPConnectionInformation
    {
        public string ConnectionNetworkType = "IN";
        public string ConnectionAddressType = "IP4";
        public string ConnectionAddress;

        public SDPConnectionInformation(IPAddress address)
        {
            ConnectionAddress = address.ToString();
            ConnectionAddressType = address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 ? "IP6" : "IP4";
        }

        public static SDPConnectionInformation ParseConnectionInformation(string line)
        {
            var parts = line.Substring(2).Trim().Split(' ');
            var info = new SDPConnectionInformation(IPAddress.Any)
            {
                ConnectionNetworkType = parts[0],
                ConnectionAddressType = parts.Length > 1 ? parts[1] : "IP4",
                ConnectionAddress = parts.Length > 2 ? parts[2].Split('/')[0] : null
            };
            return info;
        }

        public override string ToString() => $"c={ConnectionNetworkType} {ConnectionAddressType} {ConnectionAddress}";
    }

    /// <summary>a=crypto line (RFC 4568).</summary>
    public class SDPSecurityDescription
    {
        public uint Tag;
        public string CryptoSuite;
        public string KeyParams;

        public static SDPSecurityDescription Parse(string value)
        {
            var parts = value.Split(' ');
            return new SDPSecurityDescription
            {
                Tag = uint.TryParse(parts[0], out var tag) ? tag : 0,
                CryptoSuite = parts.Length > 1 ? parts[1] : null,
                KeyParams = parts.Length > 2 ? string.Join(" ", parts.Skip(2)) : null
            };
        }

        public override string ToString() => $"a=crypto:{Tag} {CryptoSuite} {KeyParams}";
    }

    public struct SDPAudioVideoMediaFormat
    {
        public SDPMediaTypesEnum Kind { get; }
        public int ID { get; }
        public string Rtpmap { get; }
        public string Fmtp { get; }
        public List<string> SupportedRtcpFeedbackMessages { get; }

        public SDPAudioVideoMediaFormat(SDPMediaTypesEnum kind, int id, string rtpmap, string fmtp = null)
        {
            Kind = kind;
            ID = id;
            Rtpmap = rtpmap;
            Fmtp = fmtp;
            SupportedRtcpFeedbackMessages = new List<string>();
        }

        public SDPAudioVideoMediaFormat(SDPMediaTypesEnum kind, int id, string name, int clockRate, int channels = 1, string fmtp = null)
            : this(kind, id, kind == SDPMediaTypesEnum.audio && channels > 1 ? $"{name}/{clockRate}/{channels}" : $"{name}/{clockRate}", fmtp)
        {
        }

        public SDPAudioVideoMediaFormat(AudioFormat format)
            : this(SDPMediaTypesEnum.audio, format.FormatID, format.FormatName, format.RtpClockRate, format.ChannelCount, format.Parameters)
        {
        }

        public SDPAudioVideoMediaFormat(VideoFormat format)
            : this(SDPMediaTypesEnum.video, format.FormatID, format.FormatName, format.ClockRate, 1, format.Parameters)
        {
        }

        public bool IsEmpty() => Rtpmap == null;

        public string Name() => Rtpmap?.Split('/')[0];

        public int ClockRate()
        {
            var parts = Rtpmap?.Split('/');
            return parts != null && parts.Length > 1 && int.TryParse(parts[1], out var rate) ? rate : 0;
        }

        public int Channels()
        {
            var parts = Rtpmap?.Split('/');
            return parts != null && parts.Length > 2 && int.TryParse(parts[2], out var channels) ? channels : 1;
        }

        public SDPAudioVideoMediaFormat WithUpdatedFmtp(string fmtp) => new SDPAudioVideoMediaFormat(Kind, ID, Rtpmap, fmtp);

        public AudioFormat ToAudioFormat()
        {
            var clockRate = ClockRate();
            var format = new AudioFormat(ID, Name(), clockRate, Channels(), Fmtp);
            // G722 is announced with an RTP clock of 8000 while sampling at 16000 (RFC 3551 4.5.2).
            if (format.Codec == AudioCodecsEnum.G722)
                format.ClockRate = 16000;
            return format;
        }

        public VideoFormat ToVideoFormat() => new VideoFormat(ID, Name(), ClockRate(), Fmtp);

        public override string ToString() => $"{ID} {Rtpmap}";
    }

    public class SDPMediaAnnouncement
    {
        public SDPMediaTypesEnum Media;
        public int Port;
        public int PortCount;
        public string Transport = "RTP/AVP";
        public SDPConnectionInformation Connection;
        public Dictionary<int, SDPAudioVideoMediaFormat> MediaFormats = new Dictionary<int, SDPAudioVideoMediaFormat>();
        /// <summary>Formats of non-RTP media lines (for example "TCP/BFCP * ").</summary>
        public List<string> ApplicationMediaFormats = new List<string>();
        public SDPBfcpMediaFormat? BfcpMediaFormat;
        public SDPMediaContentTypeEnum ContentType = SDPMediaContentTypeEnum.none;
        public string StreamLabel;
        public string MediaID;
        public MediaStreamStatusEnum? MediaStreamStatus;
        public List<SDPSecurityDescription> SecurityDescriptions = new List<SDPSecurityDescription>();
        /// <summary>Attribute lines kept as written ("a=..."), for example a=ptime or a=ssrc.</summary>
        public List<string> ExtraMediaAttributes = new List<string>();

        public SDPMediaAnnouncement()
        {
        }

        public SDPMediaAnnouncement(SDPMediaTypesEnum mediaType, int port, List<SDPAudioVideoMediaFormat> mediaFormats)
        {
            Media = mediaType;
            Port = port;
            foreach (var format in mediaFormats)
                MediaFormats[format.ID] = format;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            var formats = MediaFormats.Count > 0
                ? string.Join(" ", MediaFormats.Keys)
                : string.Join(" ", ApplicationMediaFormats);
            sb.Append($"m={Media} {Port} {Transport} {formats}\r\n");
            if (Connection != null) sb.Append(Connection).Append("\r\n");
            if (MediaID != null) sb.Append($"a=mid:{MediaID}\r\n");
            if (ContentType != SDPMediaContentTypeEnum.none) sb.Append($"a=content:{ContentType}\r\n");
            if (StreamLabel != null) sb.Append($"a=label:{StreamLabel}\r\n");
            foreach (var format in MediaFormats.Values)
            {
                sb.Append($"a=rtpmap:{format.ID} {format.Rtpmap}\r\n");
                if (!string.IsNullOrEmpty(format.Fmtp)) sb.Append($"a=fmtp:{format.ID} {format.Fmtp}\r\n");
                foreach (var fb in format.SupportedRtcpFeedbackMessages ?? new List<string>())
                    sb.Append($"a=rtcp-fb:{format.ID} {fb}\r\n");
            }

            if (BfcpMediaFormat != null) sb.Append(BfcpMediaFormat.Value.ToAttributes());
            foreach (var crypto in SecurityDescriptions) sb.Append(crypto).Append("\r\n");
            foreach (var attribute in ExtraMediaAttributes) sb.Append(attribute).Append("\r\n");
            if (MediaStreamStatus != null) sb.Append("a=").Append(MediaStreamStatus.Value.ToString().ToLowerInvariant()).Append("\r\n");
            return sb.ToString();
        }
    }

    public class SDP
    {
        public const string SDP_MIME_CONTENT_TYPE = "application/sdp";
        public const string CRLF = "\r\n";

        public decimal Version = 0;
        public string Username = "-";
        public string SessionId = Sys.Crypto.GetRandomInt(100000, 999999).ToString();
        public ulong AnnouncementVersion;
        public string NetworkType = "IN";
        public string AddressType = "IP4";
        public string AddressOrHost = IPAddress.Loopback.ToString();
        public string SessionName = "sipsorcery";
        public string Timing = "0 0";
        public SDPConnectionInformation Connection;
        public List<SDPMediaAnnouncement> Media = new List<SDPMediaAnnouncement>();
        public MediaStreamStatusEnum? SessionMediaStreamStatus;
        public List<string> ExtraSessionAttributes = new List<string>();

        public SDP()
        {
        }

        public SDP(IPAddress address)
        {
            AddressOrHost = address.ToString();
            AddressType = address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 ? "IP6" : "IP4";
        }

        public static SDP ParseSDPDescription(string sdpDescription)
        {
            if (string.IsNullOrWhiteSpace(sdpDescription))
                return null;

            var sdp = new SDP();
            SDPMediaAnnouncement media = null;
            foreach (var rawLine in sdpDescription.Split('\n'))
            {
                var line = rawLine.TrimEnd('\r');
                if (line.Length < 2 || line[1] != '=')
                    continue;
                var value = line.Substring(2);
                switch (line[0])
                {
                    case 'v': decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out sdp.Version); break;
                    case 'o':
                        var o = value.Split(' ');
                        if (o.Length >= 6)
                        {
                            sdp.Username = o[0];
                            sdp.SessionId = o[1];
                            ulong.TryParse(o[2], out sdp.AnnouncementVersion);
                            sdp.NetworkType = o[3];
                            sdp.AddressType = o[4];
                            sdp.AddressOrHost = o[5];
                        }

                        break;
                    case 's': sdp.SessionName = value; break;
                    case 't': sdp.Timing = value; break;
                    case 'c':
                        if (media == null) sdp.Connection = SDPConnectionInformation.ParseConnectionInformation(line);
                        else media.Connection = SDPConnectionInformation.ParseConnectionInformation(line);
                        break;
                    case 'm':
                        media = ParseMediaLine(value);
                        sdp.Media.Add(media);
                        break;
                    case 'a':
                        if (media == null)
                        {
                            var status = ParseStatus(value);
                            if (status != null) sdp.SessionMediaStreamStatus = status;
                            else sdp.ExtraSessionAttributes.Add(line);
                        }
                        else
                        {
                            ParseMediaAttribute(media, line, value);
                        }

                        break;
                }
            }

            return sdp;
        }

        private static SDPMediaAnnouncement ParseMediaLine(string value)
        {
            var parts = value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var media = new SDPMediaAnnouncement
            {
                Media = Enum.TryParse<SDPMediaTypesEnum>(parts[0], true, out var kind) ? kind : SDPMediaTypesEnum.invalid,
                Transport = parts.Length > 2 ? parts[2] : null
            };
            var portParts = parts.Length > 1 ? parts[1].Split('/') : new[] { "0" };
            int.TryParse(portParts[0], out media.Port);
            if (portParts.Length > 1) int.TryParse(portParts[1], out media.PortCount);

            var isRtp = media.Transport != null && media.Transport.Contains("RTP", StringComparison.OrdinalIgnoreCase);
            foreach (var format in parts.Skip(3))
            {
                if (isRtp && int.TryParse(format, out var id))
                    media.MediaFormats[id] = new SDPAudioVideoMediaFormat(media.Media, id, DefaultRtpmap(media.Media, id));
                else
                    media.ApplicationMediaFormats.Add(format);
            }

            if (media.Media == SDPMediaTypesEnum.application && media.Transport != null && media.Transport.Contains("BFCP", StringComparison.OrdinalIgnoreCase))
                media.BfcpMediaFormat = new SDPBfcpMediaFormat(media.Transport, media.Port);
            return media;
        }

        private static string DefaultRtpmap(SDPMediaTypesEnum kind, int id)
        {
            if (kind != SDPMediaTypesEnum.audio || id >= 96 || !Enum.IsDefined(typeof(SDPWellKnownMediaFormatsEnum), id))
                return null;
            var name = ((SDPWellKnownMediaFormatsEnum)id).ToString();
            return $"{name}/8000";
        }

        private static MediaStreamStatusEnum? ParseStatus(string value) => value switch
        {
            "sendrecv" => MediaStreamStatusEnum.SendRecv,
            "sendonly" => MediaStreamStatusEnum.SendOnly,
            "recvonly" => MediaStreamStatusEnum.RecvOnly,
            "inactive" => MediaStreamStatusEnum.Inactive,
            _ => null
        };

        private static void ParseMediaAttribute(SDPMediaAnnouncement media, string line, string value)
        {
            var colon = value.IndexOf(':');
            var name = colon < 0 ? value : value.Substring(0, colon);
            var arg = colon < 0 ? null : value.Substring(colon + 1);
            var status = ParseStatus(value);
            if (status != null)
            {
                media.MediaStreamStatus = status;
                return;
            }

            switch (name)
            {
                case "rtpmap":
                case "fmtp":
                case "rtcp-fb":
                    var space = arg.IndexOf(' ');
                    if (space > 0 && int.TryParse(arg.Substring(0, space), out var id) && media.MediaFormats.TryGetValue(id, out var format))
                    {
                        var rest = arg.Substring(space + 1).Trim();
                        if (name == "rtpmap")
                            media.MediaFormats[id] = new SDPAudioVideoMediaFormat(format.Kind, id, rest, format.Fmtp);
                        else if (name == "fmtp")
                            media.MediaFormats[id] = format.WithUpdatedFmtp(rest);
                        else
                            format.SupportedRtcpFeedbackMessages.Add(rest);
                    }
                    else
                    {
                        media.ExtraMediaAttributes.Add(line);
                    }

                    break;
                case "crypto": media.SecurityDescriptions.Add(SDPSecurityDescription.Parse(arg)); break;
                case "label": media.StreamLabel = arg; break;
                case "mid": media.MediaID = arg; break;
                case "content":
                    media.ContentType = Enum.TryParse<SDPMediaContentTypeEnum>(arg, true, out var content) ? content : SDPMediaContentTypeEnum.none;
                    break;
                case "floorctrl":
                case "confid":
                case "userid":
                case "floorid":
                case "setup":
                case "connection":
                    if (media.BfcpMediaFormat != null)
                        media.BfcpMediaFormat = media.BfcpMediaFormat.Value.WithAttribute(name, arg);
                    else
                        media.ExtraMediaAttributes.Add(line);
                    break;
                default: media.ExtraMediaAttributes.Add(line); break;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append($"v={Version.ToString(CultureInfo.InvariantCulture)}\r\n");
            sb.Append($"o={Username} {SessionId} {AnnouncementVersion} {NetworkType} {AddressType} {AddressOrHost}\r\n");
            sb.Append($"s={SessionName}\r\n");
            if (Connection != null) sb.Append(Connection).Append("\r\n");
            sb.Append($"t={Timing}\r\n");
            foreach (var attribute in ExtraSessionAttributes) sb.Append(attribute).Append("\r\n");
            if (SessionMediaStreamStatus != null) sb.Append("a=").Append(SessionMediaStreamStatus.Value.ToString().ToLowerInvariant()).Append("\r\n");
            foreach (var media in Media) sb.Append(media);
            return sb.ToString();
        }
    }
}
