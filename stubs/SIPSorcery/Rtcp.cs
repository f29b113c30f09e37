// Stand-in for SIPSorcery (SIPSorcery.Net RTCP packet types; not served by NuGet in the forked form the parts use).
// Byte layouts follow RFC 3550 section 6 and RFC 4585 section 6.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SIPSorcery.Sys;

namespace SIPSorcery.Net
{
    public enum RTCPReportTypesEnum : byte { SR = 200, RR = 201, SDES = 202, BYE = 203, APP = 204, RTPFB = 205, PSFB = 206 }

    /// <summary>Transport layer feedback message types (RFC 4585 / 5104), carried in the FMT field.</summary>
    public enum RTCPFeedbackTypesEnum : int { unassigned = 0, Generic = 1, NACK = 1, TMMBR = 3, TMMBN = 4, RTCP_SR_REQ = 5, RAMS = 6, TLLEI = 7, RTCP_ECN_FB = 8, TWCC = 15 }

    /// <summary>Payload specific feedback message types, carried in the FMT field.</summary>
    public enum PSFBFeedbackTypesEnum : int { unassigned = 0, PLI = 1, PictureLossIndication = 1, SLI = 2, RPSI = 3, FIR = 4, TSTR = 5, TSTN = 6, VBCM = 7, AFB = 15 }

    public class RTCPHeader
    {
        public const int HEADER_BYTES_LENGTH = 4;
        public const int RTCP_VERSION = 2;

        public int Version { get; private set; } = RTCP_VERSION;
        public int PaddingFlag { get; private set; }
        public int ReceptionReportCount { get; private set; }
        public RTCPReportTypesEnum PacketType { get; private set; }
        public ushort Length { get; private set; }
        public RTCPFeedbackTypesEnum FeedbackMessageType { get; private set; }
        public PSFBFeedbackTypesEnum PayloadFeedbackMessageType { get; private set; }

        public RTCPHeader(RTCPFeedbackTypesEnum feedbackType)
        {
            PacketType = RTCPReportTypesEnum.RTPFB;
            FeedbackMessageType = feedbackType;
        }

        public RTCPHeader(PSFBFeedbackTypesEnum feedbackType)
        {
            PacketType = RTCPReportTypesEnum.PSFB;
            PayloadFeedbackMessageType = feedbackType;
        }

        public RTCPHeader(RTCPReportTypesEnum packetType, int reportCount)
        {
            PacketType = packetType;
            ReceptionReportCount = reportCount;
        }

        public RTCPHeader(byte[] packet)
        {
            if (packet == null || packet.Length < HEADER_BYTES_LENGTH)
                throw new ApplicationException("The packet did not contain the minimum number of bytes for an RTCP header packet.");

            Version = packet[0] >> 6;
            if (Version != RTCP_VERSION)
                throw new ApplicationException($"Invalid RTCP version {Version}.");
            PaddingFlag = (packet[0] >> 5) & 1;
            var count = packet[0] & 0x1f;
            PacketType = (RTCPReportTypesEnum)packet[1];
            Length = NetConvert.ParseUInt16(packet, 2);

            if (PacketType == RTCPReportTypesEnum.RTPFB)
                FeedbackMessageType = (RTCPFeedbackTypesEnum)count;
            else if (PacketType == RTCPReportTypesEnum.PSFB)
                PayloadFeedbackMessageType = (PSFBFeedbackTypesEnum)count;
            else
                ReceptionReportCount = count;
        }

        public bool IsFeedbackReport() => PacketType == RTCPReportTypesEnum.RTPFB || PacketType == RTCPReportTypesEnum.PSFB;

        /// <summary>Length in 32-bit words minus one.</summary>
        public void SetLength(ushort length) => Length = length;

        public byte[] GetBytes()
        {
            var count = PacketType switch
            {
                RTCPReportTypesEnum.RTPFB => (int)FeedbackMessageType,
                RTCPReportTypesEnum.PSFB => (int)PayloadFeedbackMessageType,
                _ => ReceptionReportCount
            };
            var header = new byte[HEADER_BYTES_LENGTH];
            header[0] = (byte)((Version << 6) | (PaddingFlag << 5) | (count & 0x1f));
            header[1] = (byte)PacketType;
            NetConvert.ToBuffer(Length, header, 2);
            return header;
        }
    }

    /// <summary>One 24-byte reception report block of a sender or receiver report.</summary>
    public class ReceptionReportSample
    {
        public const int PAYLOAD_SIZE = 24;

        public uint SSRC;
        public byte FractionLost;
        public int PacketsLost;
        public uint ExtendedHighestSequenceNumber;
        public uint Jitter;
        public uint LastSenderReportTimestamp;
        public uint DelaySinceLastSenderReport;

        public ReceptionReportSample(uint ssrc, byte fractionLost, int packetsLost, uint highestSeqNum, uint jitter, uint lastSRTimestamp, uint delaySinceLastSR)
        {
            SSRC = ssrc;
            FractionLost = fractionLost;
            PacketsLost = packetsLost;
            ExtendedHighestSequenceNumber = highestSeqNum;
            Jitter = jitter;
            LastSenderReportTimestamp = lastSRTimestamp;
            DelaySinceLastSenderReport = delaySinceLastSR;
        }

        public ReceptionReportSample(byte[] packet, int offset = 0)
        {
            SSRC = NetConvert.ParseUInt32(packet, offset);
            FractionLost = packet[offset + 4];
            var lost = (packet[offset + 5] << 16) | (packet[offset + 6] << 8) | packet[offset + 7];
            PacketsLost = (lost & 0x800000) != 0 ? lost - 0x1000000 : lost;
            ExtendedHighestSequenceNumber = NetConvert.ParseUInt32(packet, offset + 8);
            Jitter = NetConvert.ParseUInt32(packet, offset + 12);
            LastSenderReportTimestamp = NetConvert.ParseUInt32(packet, offset + 16);
            DelaySinceLastSenderReport = NetConvert.ParseUInt32(packet, offset + 20);
        }

        public byte[] GetBytes()
        {
            var buffer = new byte[PAYLOAD_SIZE];
            NetConvert.ToBuffer(SSRC, buffer, 0);
            buffer[4] = FractionLost;
            buffer[5] = (byte)(PacketsLost >> 16);
            buffer[6] = (byte)(PacketsLost >> 8);
            buffer[7] = (byte)PacketsLost;
            NetConvert.ToBuffer(ExtendedHighestSequenceNumber, buffer, 8);
            NetConvert.ToBuffer(Jitter, buffer, 12);
            NetConvert.ToBuffer(LastSenderReportTimestamp, buffer, 16);
            NetConvert.ToBuffer(DelaySinceLastSenderReport, buffer, 20);
            return buffer;
        }
    }

    public class RTCPSenderReport
    {
        public const int SENDER_PAYLOAD_SIZE = 20;
        public const int MIN_PACKET_SIZE = RTCPHeader.HEADER_BYTES_LENGTH + 4 + SENDER_PAYLOAD_SIZE;

        public RTCPHeader Header;
        public uint SSRC;
        public ulong NtpTimestamp;
        public uint RtpTimestamp;
        public uint PacketCount;
        public uint OctetCount;
        public List<ReceptionReportSample> ReceptionReports;

        public RTCPSenderReport(uint ssrc, ulong ntpTimestamp, uint rtpTimestamp, uint packetCount, uint octetCount, List<ReceptionReportSample> receptionReports)
        {
            Header = new RTCPHeader(RTCPReportTypesEnum.SR, receptionReports?.Count ?? 0);
            SSRC = ssrc;
            NtpTimestamp = ntpTimestamp;
            RtpTimestamp = rtpTimestamp;
            PacketCount = packetCount;
            OctetCount = octetCount;
            ReceptionReports = receptionReports ?? new List<ReceptionReportSample>();
        }

        public RTCPSenderReport(byte[] packet)
        {
            if (packet.Length < MIN_PACKET_SIZE)
                throw new ApplicationException("The packet did not contain the minimum number of bytes for an RTCPSenderReport packet.");
            Header = new RTCPHeader(packet);
            SSRC = NetConvert.ParseUInt32(packet, 4);
            NtpTimestamp = ((ulong)NetConvert.ParseUInt32(packet, 8) << 32) | NetConvert.ParseUInt32(packet, 12);
            RtpTimestamp = NetConvert.ParseUInt32(packet, 16);
            PacketCount = NetConvert.ParseUInt32(packet, 20);
            OctetCount = NetConvert.ParseUInt32(packet, 24);
            ReceptionReports = new List<ReceptionReportSample>();
            for (var i = 0; i < Header.ReceptionReportCount && MIN_PACKET_SIZE + (i + 1) * ReceptionReportSample.PAYLOAD_SIZE <= packet.Length; i++)
                ReceptionReports.Add(new ReceptionReportSample(packet, MIN_PACKET_SIZE + i * ReceptionReportSample.PAYLOAD_SIZE));
        }

        public byte[] GetBytes()
        {
            var count = ReceptionReports?.Count ?? 0;
            var buffer = new byte[MIN_PACKET_SIZE + count * ReceptionReportSample.PAYLOAD_SIZE];
            Header = new RTCPHeader(RTCPReportTypesEnum.SR, count);
            Header.SetLength((ushort)(buffer.Length / 4 - 1));
            Buffer.BlockCopy(Header.GetBytes(), 0, buffer, 0, 4);
            NetConvert.ToBuffer(SSRC, buffer, 4);
            NetConvert.ToBuffer((uint)(NtpTimestamp >> 32), buffer, 8);
            NetConvert.ToBuffer((uint)NtpTimestamp, buffer, 12);
            NetConvert.ToBuffer(RtpTimestamp, buffer, 16);
            NetConvert.ToBuffer(PacketCount, buffer, 20);
            NetConvert.ToBuffer(OctetCount, buffer, 24);
            for (var i = 0; i < count; i++)
                Buffer.BlockCopy(ReceptionReports[i].GetBytes(), 0, buffer, MIN_PACKET_SIZE + i * ReceptionReportSample.PAYLOAD_SIZE, ReceptionReportSample.PAYLOAD_SIZE);
            return buffer;
        }
    }

    public class RTCPReceiverReport
    {
        public const int MIN_PACKET_SIZE = RTCPHeader.HEADER_BYTES_LENGTH + 4;

        public RTCPHeader Header;
        public uint SSRC;
        public List<ReceptionReportSample> ReceptionReports;

        public RTCPReceiverReport(uint ssrc, List<ReceptionReportSample> receptionReports)
        {
            Header = new RTCPHeader(RTCPReportTypesEnum.RR, receptionReports?.Count ?? 0);
            SSRC = ssrc;
            ReceptionReports = receptionReports ?? new List<ReceptionReportSample>();
        }

        public RTCPReceiverReport(byte[] packet)
        {
            if (packet.Length < MIN_PACKET_SIZE)
                throw new ApplicationException("The packet did not contain the minimum number of bytes for an RTCPReceiverReport packet.");
            Header = new RTCPHeader(packet);
            SSRC = NetConvert.ParseUInt32(packet, 4);
            ReceptionReports = new List<ReceptionReportSample>();
            for (var i = 0; i < Header.ReceptionReportCount && MIN_PACKET_SIZE + (i + 1) * ReceptionReportSample.PAYLOAD_SIZE <= packet.Length; i++)
                ReceptionReports.Add(new ReceptionReportSample(packet, MIN_PACKET_SIZE + i * ReceptionReportSample.PAYLOAD_SIZE));
        }

        public byte[] GetBytes()
        {
            var count = ReceptionReports?.Count ?? 0;
            var buffer = new byte[MIN_PACKET_SIZE + count * ReceptionReportSample.PAYLOAD_SIZE];
            Header = new RTCPHeader(RTCPReportTypesEnum.RR, count);
            Header.SetLength((ushort)(buffer.Length / 4 - 1));
            Buffer.BlockCopy(Header.GetBytes(), 0, buffer, 0, 4);
            NetConvert.ToBuffer(SSRC, buffer, 4);
            for (var i = 0; i < count; i++)
                Buffer.BlockCopy(ReceptionReports[i].GetBytes(), 0, buffer, MIN_PACKET_SIZE + i * ReceptionReportSample.PAYLOAD_SIZE, ReceptionReportSample.PAYLOAD_SIZE);
            return buffer;
        }
    }

    /// <summary>SDES packet with a single chunk carrying the CNAME item.</summary>
    public class RTCPSDesReport
    {
        public const byte CNAME_ID = 1;

        public RTCPHeader Header;
        public uint SSRC;
        public string CNAME;

        public RTCPSDesReport(uint ssrc, string cname)
        {
            Header = new RTCPHeader(RTCPReportTypesEnum.SDES, 1);
            SSRC = ssrc;
            CNAME = cname?.Length > 255 ? cname.Substring(0, 255) : cname ?? string.Empty;
        }

        public RTCPSDesReport(byte[] packet)
        {
            Header = new RTCPHeader(packet);
            SSRC = NetConvert.ParseUInt32(packet, 4);
            if (packet.Length > 10 && packet[8] == CNAME_ID)
                CNAME = Encoding.UTF8.GetString(packet, 10, Math.Min(packet[9], packet.Length - 10));
        }

        public byte[] GetBytes()
        {
            var cname = Encoding.UTF8.GetBytes(CNAME ?? string.Empty);
            // Item (type + length + text) plus at least one null octet ends the chunk on a 32-bit boundary.
            var itemsLength = 2 + cname.Length + 1;
            itemsLength += (4 - itemsLength % 4) % 4;
            var buffer = new byte[8 + itemsLength];
            Header.SetLength((ushort)(buffer.Length / 4 - 1));
            Buffer.BlockCopy(Header.GetBytes(), 0, buffer, 0, 4);
            NetConvert.ToBuffer(SSRC, buffer, 4);
            buffer[8] = CNAME_ID;
            buffer[9] = (byte)cname.Length;
            Buffer.BlockCopy(cname, 0, buffer, 10, cname.Length);
            return buffer;
        }
    }

    public class RTCPBye
    {
        public RTCPHeader Header;
        public uint SSRC;
        public string Reason;

        public RTCPBye(uint ssrc, string reason)
        {
            Header = new RTCPHeader(RTCPReportTypesEnum.BYE, 1);
            SSRC = ssrc;
            Reason = reason;
        }

        public RTCPBye(byte[] packet)
        {
            Header = new RTCPHeader(packet);
            SSRC = NetConvert.ParseUInt32(packet, 4);
            if (packet.Length > 8)
                Reason = Encoding.UTF8.GetString(packet, 9, Math.Min(packet[8], packet.Length - 9));
        }

        public byte[] GetBytes()
        {
            var reason = Reason == null ? Array.Empty<byte>() : Encoding.UTF8.GetBytes(Reason);
            var reasonLength = reason.Length == 0 ? 0 : 1 + reason.Length;
            reasonLength += (4 - reasonLength % 4) % 4;
            var buffer = new byte[8 + reasonLength];
            Header.SetLength((ushort)(buffer.Length / 4 - 1));
            Buffer.BlockCopy(Header.GetBytes(), 0, buffer, 0, 4);
            NetConvert.ToBuffer(SSRC, buffer, 4);
            if (reason.Length > 0)
            {
                buffer[8] = (byte)reason.Length;
                Buffer.BlockCopy(reason, 0, buffer, 9, reason.Length);
            }

            return buffer;
        }
    }

    /// <summary>RTPFB / PSFB feedback packet: header, sender SSRC, media SSRC and the FCI.</summary>
    public class RTCPFeedback
    {
        public RTCPHeader Header;
        public uint SenderSSRC;
        public uint MediaSSRC;
        public ushort PID;
        public ushort BLP;

        public RTCPFeedback(uint senderSsrc, uint mediaSsrc, RTCPFeedbackTypesEnum feedbackMessageType, ushort sequenceNo = 0, ushort bitMask = 0)
        {
            Header = new RTCPHeader(feedbackMessageType);
            SenderSSRC = senderSsrc;
            MediaSSRC = mediaSsrc;
            PID = sequenceNo;
            BLP = bitMask;
        }

        public RTCPFeedback(uint senderSsrc, uint mediaSsrc, PSFBFeedbackTypesEnum payloadFeedbackMessageType)
        {
            Header = new RTCPHeader(payloadFeedbackMessageType);
            SenderSSRC = senderSsrc;
            MediaSSRC = mediaSsrc;
        }

        public RTCPFeedback(byte[] packet)
        {
            Header = new RTCPHeader(packet);
            if (packet.Length < 12)
                throw new ApplicationException("The packet did not contain the minimum number of bytes for an RTCP feedback packet.");
            SenderSSRC = NetConvert.ParseUInt32(packet, 4);
            MediaSSRC = NetConvert.ParseUInt32(packet, 8);
            if (Header.PacketType == RTCPReportTypesEnum.RTPFB && Header.FeedbackMessageType == RTCPFeedbackTypesEnum.NACK && packet.Length >= 16)
            {
                PID = NetConvert.ParseUInt16(packet, 12);
                BLP = NetConvert.ParseUInt16(packet, 14);
            }
        }

        public byte[] GetBytes()
        {
            var hasNack = Header.PacketType == RTCPReportTypesEnum.RTPFB && Header.FeedbackMessageType == RTCPFeedbackTypesEnum.NACK;
            var buffer = new byte[12 + (hasNack ? 4 : 0)];
            Header.SetLength((ushort)(buffer.Length / 4 - 1));
            Buffer.BlockCopy(Header.GetBytes(), 0, buffer, 0, 4);
            NetConvert.ToBuffer(SenderSSRC, buffer, 4);
            NetConvert.ToBuffer(MediaSSRC, buffer, 8);
            if (hasNack)
            {
                NetConvert.ToBuffer(PID, buffer, 12);
                NetConvert.ToBuffer(BLP, buffer, 14);
            }

            return buffer;
        }
    }

    /// <summary>Compound RTCP packet: report first, then any SDES, BYE and feedback packets.</summary>
    public class RTCPCompoundPacket
    {
        public RTCPSenderReport SenderReport { get; private set; }
        public RTCPReceiverReport ReceiverReport { get; private set; }
        public RTCPSDesReport SDesReport { get; private set; }
        public RTCPBye Bye { get; set; }
        public RTCPFeedback Feedback { get; set; }

        public RTCPCompoundPacket(RTCPSenderReport senderReport, RTCPSDesReport sdesReport)
        {
            SenderReport = senderReport;
            SDesReport = sdesReport;
        }

        public RTCPCompoundPacket(RTCPReceiverReport receiverReport, RTCPSDesReport sdesReport)
        {
            ReceiverReport = receiverReport;
            SDesReport = sdesReport;
        }

        public RTCPCompoundPacket(byte[] packet)
        {
            var offset = 0;
            while (offset + RTCPHeader.HEADER_BYTES_LENGTH <= packet.Length)
            {
                var length = (NetConvert.ParseUInt16(packet, offset + 2) + 1) * 4;
                if (offset + length > packet.Length)
                    throw new ApplicationException("RTCP packet length exceeds the buffer.");
                var part = new byte[length];
                Buffer.BlockCopy(packet, offset, part, 0, length);
                switch ((RTCPReportTypesEnum)packet[offset + 1])
                {
                    case RTCPReportTypesEnum.SR: SenderReport = new RTCPSenderReport(part); break;
                    case RTCPReportTypesEnum.RR: ReceiverReport = new RTCPReceiverReport(part); break;
                    case RTCPReportTypesEnum.SDES: SDesReport = new RTCPSDesReport(part); break;
                    case RTCPReportTypesEnum.BYE: Bye = new RTCPBye(part); break;
                    case RTCPReportTypesEnum.RTPFB:
                    case RTCPReportTypesEnum.PSFB: Feedback = new RTCPFeedback(part); break;
                }

                offset += length;
            }
        }

        public byte[] GetBytes()
        {
            if (SenderReport == null && ReceiverReport == null)
                throw new ApplicationException("An RTCP compound packet must have either a Sender or Receiver report set.");
            var output = new List<byte>();
            output.AddRange(SenderReport != null ? SenderReport.GetBytes() : ReceiverReport.GetBytes());
            if (SDesReport != null) output.AddRange(SDesReport.GetBytes());
            if (Bye != null) output.AddRange(Bye.GetBytes());
            if (Feedback != null) output.AddRange(Feedback.GetBytes());
            return output.ToArray();
        }

        public string GetDebugSummary()
        {
            var sb = new StringBuilder();
            if (SenderReport != null)
                sb.Append($"SR ssrc={SenderReport.SSRC} pkts={SenderReport.PacketCount} bytes={SenderReport.OctetCount}; ");
            if (ReceiverReport != null)
                sb.Append($"RR ssrc={ReceiverReport.SSRC}; ");
            foreach (var rr in (SenderReport?.ReceptionReports ?? Enumerable.Empty<ReceptionReportSample>()).Concat(ReceiverReport?.ReceptionReports ?? Enumerable.Empty<ReceptionReportSample>()))
                sb.Append($"report ssrc={rr.SSRC} lost={rr.PacketsLost} fraction={rr.FractionLost} jitter={rr.Jitter}; ");
            if (Feedback != null)
                sb.Append($"feedback {Feedback.Header.PacketType} media ssrc={Feedback.MediaSSRC}; ");
            if (Bye != null)
                sb.Append($"BYE ssrc={Bye.SSRC} {Bye.Reason}");
            return sb.ToString().TrimEnd(' ', ';');
        }
    }
}
