/*
 * Serialises a bitrate feedback message for a list of SSRCs into one byte array. GetBytes sizes
 * the buffer from the SSRC count and writes an 8-byte RtcpHeader carrying the local SSRC. It then
 * calls the Write helpers in order, each at an offset moved past the previous field. For n SSRCs
 * the message is 20 + 4n bytes: header 8, zero media source 4, fixed tag 4, count 1, bitrate 3,
 * SSRCs 4n.
 */
using System;
using System.Collections.Generic;

using SIPSorcery.Sys;

using TelnoVik.Talk.Common.WebRtc.Extensions;

namespace TelnoVik.Talk.Common.WebRtc.Rtcp;

public class RembReport : IReport
{
    public RembReport(uint localSSrc, List<long> ssrcs, long brBps)
    {
        _localSSrc = localSSrc;
        _ssrcs = ssrcs;
        _brBps = brBps;
        // Everything after the header and media-source word: tag, count and bitrate take 8 bytes,
        // plus 4 per SSRC.
        rembSize = 8 + (_ssrcs.Count * SsrcSizeInBytes);
    }

    public byte[] GetBytes()
    {
        var header = new RtcpHeader(_localSSrc)
        {
// RTCP Payload Types (PT)
            PacketType = 206,
            ReceptionReportCount = 15,
        };
        // Example: two SSRCs give rembSize 16 and 28 bytes in all, so SetLengthInBytes stores 6.
        var sizeInBytes = 12 + rembSize;
        header.SetLengthInBytes((int)sizeInBytes);
        var result = new byte[sizeInBytes];
        Buffer.BlockCopy(header.GetBytes(), 0, result, 0, (int)RtcpHeader.SizeInBytes);
        uint offset = RtcpHeader.SizeInBytes;
        // The media-source word is always written as zero.
        WriteMediaSource(result, offset, 0);
        offset += 4;

        WriteRemb(result, offset);
        offset += 4;

        WriteNumberSsrc(result, offset);
        offset += NumSsrcInBytes;

        WriteMaxBitrate(result, offset);
        offset += BrSizeInBytes;

        WriteSsrcs(result, offset);
        return result;
    }

    private void WriteSsrcs(byte[] buffer, uint offset)
    {
        foreach (var ssrc in _ssrcs)
        {
            // Each long is cast to int, so only its low 32 bits are written, most significant byte
            // first.
            if (BitConverter.IsLittleEndian)
                Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian((int)ssrc)), 0, buffer, (int)offset, 4);
            else
                Buffer.BlockCopy(BitConverter.GetBytes((int)ssrc), 0, buffer, (int)offset, 4);

            offset += 4;
        }
    }

    private void WriteMediaSource(byte[] buffer, uint offset, uint ssrc)
    {
        if (BitConverter.IsLittleEndian)
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian((int)ssrc)), 0, buffer, (int)offset, 4);
        else
            Buffer.BlockCopy(BitConverter.GetBytes((int)ssrc), 0, buffer, (int)offset, 4);
    }

    private void WriteMaxBitrate(byte[] buffer, uint offset)
    {
        // On little-endian hosts the low three bytes of the CreateRemb result are written most
        // significant first.
        var brBytes = BitConverter.GetBytes(((uint)_brBps).CreateRemb());
        if (BitConverter.IsLittleEndian)
        {
            buffer[offset] = brBytes[2];
            buffer[offset + 1] = brBytes[1];
            buffer[offset + 2] = brBytes[0];
        }
        else
        {
            buffer[offset] = brBytes[0];
            buffer[offset + 1] = brBytes[1];
            buffer[offset + 2] = brBytes[2];
        }
    }

    private void WriteRemb(byte[] buffer, uint offset)
    {
        // Writes four fixed bytes right after the media-source word.
        buffer[offset] = 82;
        buffer[offset + 1] = 69;
        buffer[offset + 2] = 77;
        buffer[offset + 3] = 66;
    }

    private void WriteNumberSsrc(byte[] buffer, uint offset)
    {
        // The count fits in one byte; a count above 255 keeps only its low 8 bits.
        buffer[offset] = (byte)_ssrcs.Count;
    }

    private const int SsrcSizeInBytes = 4;
    private const int NumSsrcInBytes = 1;
    private const int BrSizeInBytes = 3;

    private readonly uint _localSSrc;
    private int rembSize { get; }
    private readonly List<long> _ssrcs;
    private readonly long _brBps;
}
