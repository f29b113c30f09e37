/*
 * Builds the 8-byte prefix of an RTCP packet: a 32-bit word holding version, padding flag, count,
 * packet type and length, followed by the sender SSRC. Both are written in network byte order.
 * Length must be set with SetLengthInBytes before GetBytes, or its field is written as zero.
 */
using System;

using SIPSorcery.Sys;

namespace TelnoVik.Talk.Common.WebRtc.Rtcp;

public class RtcpHeader : IReport
{
    public const uint SizeInBytes = 8;
    private readonly uint _senderSsrc;
    public const int RTCP_VERSION = 2;

    public int Version { get; } = RTCP_VERSION;

    public RtcpHeader(uint senderSsrc)
    {
        _senderSsrc = senderSsrc;
    }

    public int PaddingFlag { get; }

    public int ReceptionReportCount { get; init; }

    public int PacketType { get; init; }

    public ushort Length { get; private set; }

    public byte[] GetBytes()
    {
        var header = new byte[SizeInBytes];
        // Version sits in bits 30–31, padding in bit 29, the count from bit 24 up, packet type in
        // bits 16–23 and length in the low 16 bits. PaddingFlag has no setter, so it stays zero.
        var headerWord = (uint)((Version << 30) + (PaddingFlag << 29) + (PacketType << 16) + Length);
        headerWord += (uint)(ReceptionReportCount << 24);
        if (BitConverter.IsLittleEndian)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(headerWord)), 0, header, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(_senderSsrc)), 0, header, 4, 4);
        }
        else
        {
            Buffer.BlockCopy(BitConverter.GetBytes(headerWord), 0, header, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(_senderSsrc), 0, header, 4, 4);
        }

        return header;
    }

    public void SetLengthInBytes(int sizeInBytes)
    {
        // Sizes must be whole 32-bit words: 28 bytes gives Length 6, while 30 throws.
        if (sizeInBytes % 4 != 0)
            throw new ArgumentException("Invalid RTCP size value");
        Length = (ushort)((sizeInBytes / 4) - 1);
    }
};
