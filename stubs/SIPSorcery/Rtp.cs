// Stand-in for SIPSorcery (SIPSorcery.Net RTP packet types; not served by NuGet in the forked form the parts use).
// Byte layout follows RFC 3550 section 5.1.
using System;
using SIPSorcery.Sys;

namespace SIPSorcery.Net
{
    public class RTPHeader
    {
        public const int MIN_HEADER_LEN = 12;
        public const int RTP_VERSION = 2;

        public int Version = RTP_VERSION;
        public int PaddingFlag;
        public int HeaderExtensionFlag;
        public int CSRCCount;
        public int MarkerBit;
        public int PayloadType;
        public ushort SequenceNumber;
        public uint Timestamp;
        public uint SyncSource;
        public ushort ExtensionProfile;
        public ushort ExtensionLength;
        public byte[] ExtensionPayload;
        public int PayloadSize;
        public byte PaddingCount;
        public DateTime ReceivedTime;

        public RTPHeader()
        {
        }

        /// <summary>Parses the fixed header, CSRC list and extension of an RTP packet.</summary>
        public RTPHeader(byte[] packet)
        {
            if (packet == null || packet.Length < MIN_HEADER_LEN)
                throw new ArgumentException("The packet did not contain the minimum number of bytes for an RTP header packet.");

            Version = packet[0] >> 6;
            PaddingFlag = (packet[0] >> 5) & 1;
            HeaderExtensionFlag = (packet[0] >> 4) & 1;
            CSRCCount = packet[0] & 0x0f;
            MarkerBit = packet[1] >> 7;
            PayloadType = packet[1] & 0x7f;
            SequenceNumber = NetConvert.ParseUInt16(packet, 2);
            Timestamp = NetConvert.ParseUInt32(packet, 4);
            SyncSource = NetConvert.ParseUInt32(packet, 8);

            var length = MIN_HEADER_LEN + 4 * CSRCCount;
            if (HeaderExtensionFlag == 1 && packet.Length >= length + 4)
            {
                ExtensionProfile = NetConvert.ParseUInt16(packet, length);
                ExtensionLength = NetConvert.ParseUInt16(packet, length + 2);
                length += 4;
                var extBytes = ExtensionLength * 4;
                if (packet.Length < length + extBytes)
                    throw new ArgumentException("RTP header extension is longer than the packet.");
                ExtensionPayload = new byte[extBytes];
                Buffer.BlockCopy(packet, length, ExtensionPayload, 0, extBytes);
                length += extBytes;
            }

            Length = length;
            PayloadSize = packet.Length - length;
            if (PaddingFlag == 1)
            {
                PaddingCount = packet[packet.Length - 1];
                PayloadSize -= PaddingCount;
            }
        }

        public int Length { get; private set; } = MIN_HEADER_LEN;

        public byte[] GetHeader(ushort sequenceNumber, uint timestamp, uint syncSource)
        {
            SequenceNumber = sequenceNumber;
            Timestamp = timestamp;
            SyncSource = syncSource;
            return GetBytes();
        }

        public byte[] GetBytes()
        {
            var extLength = HeaderExtensionFlag == 1 && ExtensionPayload != null ? 4 + ExtensionPayload.Length : 0;
            var header = new byte[MIN_HEADER_LEN + extLength];
            // The low four bits of this byte are always zero here and no CSRC list is written, so
            // a CSRCCount read from a parsed packet is dropped when the header is serialised
            // again; SIPSorcery's RTPHeader puts CSRCCount into these bits.
            header[0] = (byte)((Version << 6) | (PaddingFlag << 5) | ((extLength > 0 ? 1 : 0) << 4));
            header[1] = (byte)((MarkerBit << 7) | (PayloadType & 0x7f));
            NetConvert.ToBuffer(SequenceNumber, header, 2);
            NetConvert.ToBuffer(Timestamp, header, 4);
            NetConvert.ToBuffer(SyncSource, header, 8);
            if (extLength > 0)
            {
                NetConvert.ToBuffer(ExtensionProfile, header, 12);
                NetConvert.ToBuffer((ushort)(ExtensionPayload.Length / 4), header, 14);
                Buffer.BlockCopy(ExtensionPayload, 0, header, 16, ExtensionPayload.Length);
            }

            return header;
        }
    }

    public class RTPPacket
    {
        public RTPHeader Header = new RTPHeader();
        public byte[] Payload;

        public RTPPacket()
        {
        }

        public RTPPacket(int payloadSize)
        {
            Payload = new byte[payloadSize];
        }

        public RTPPacket(byte[] packet)
        {
            Header = new RTPHeader(packet);
            Payload = new byte[Header.PayloadSize];
            Buffer.BlockCopy(packet, Header.Length, Payload, 0, Header.PayloadSize);
        }

        public byte[] GetBytes()
        {
            var header = Header.GetBytes();
            var payload = Payload ?? Array.Empty<byte>();
            var packet = new byte[header.Length + payload.Length];
            Buffer.BlockCopy(header, 0, packet, 0, header.Length);
            Buffer.BlockCopy(payload, 0, packet, header.Length, payload.Length);
            return packet;
        }
    }

    /// <summary>RFC 4588 retransmission packet: the payload starts with the original sequence number.</summary>
    public class RtxRtpPacket : RTPPacket
    {
        public RtxRtpPacket()
        {
        }

        public RtxRtpPacket(byte[] packet) : base(packet)
        {
        }

        public ushort OriginalSequenceNumber => Payload != null && Payload.Length >= 2 ? NetConvert.ParseUInt16(Payload, 0) : (ushort)0;
    }
}
