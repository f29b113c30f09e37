/*
 * Checks how H264FrameErrorCorrection splits one Annex B frame, made of NAL units separated by
 * three- or four-byte start codes, into RTP packets that share one payload type, SSRC and
 * timestamp.
 */
using Microsoft.Extensions.Logging.Abstractions;
using TelnoVik.Talk.SipGateway.Transcoding;
using Xunit;

namespace Tests.TelnoVikTalkSipGatewayTranscodin;

public class H264FrameErrorCorrectionTests
{
    [Fact]
    public void Frame_is_packetized_per_rfc6184_with_fu_a_fragments_and_one_marker()
    {
        var sps = new byte[] { 0x67, 1, 2, 3, 4, 5 };
        var idr = new byte[2501];
        idr[0] = 0x65; // NRI 3, type 5
        for (var i = 1; i < idr.Length; i++) idr[i] = (byte)i;
        // A four-byte start code comes before the SPS and a three-byte one before the IDR, so both
        // forms must be recognised as boundaries.
        var frame = new byte[] { 0, 0, 0, 1 }.Concat(sps).Concat(new byte[] { 0, 0, 1 }).Concat(idr).ToArray();

        var packets = new H264FrameErrorCorrection(NullLogger.Instance, 99, 0xCAFE).GetRtpPacketFromFrame(frame, 90000);

        // The 6-byte SPS fits in one single-NAL packet, while the 2501-byte IDR is split into
        // three FU-A fragments.
        Assert.Equal(4, packets.Count);
        Assert.Equal(sps, packets[0].Payload);
        Assert.All(packets, p => Assert.Equal((99, 0xCAFEu, 90000u), (p.Header.PayloadType, p.Header.SyncSource, p.Header.Timestamp)));
        // Only the frame's last packet carries the marker bit.
        Assert.Equal(new[] { 0, 0, 0, 1 }, packets.Select(p => p.Header.MarkerBit));
        for (var i = 1; i < packets.Count; i++)
            Assert.Equal((ushort)(packets[0].Header.SequenceNumber + i), packets[i].Header.SequenceNumber);

        // FU indicator keeps F/NRI of the NAL with type 28; FU header: S on the first, E on the last.
        Assert.All(packets.Skip(1), p => Assert.Equal(0x7C, p.Payload[0]));
        // With IDR header 0x65, the FU indicator is 0x60 | 28 = 0x7C, and the FU headers are 0x80
        // | 5, then 5, then 0x40 | 5.
        Assert.Equal(new[] { 0x85, 0x05, 0x45 }, packets.Skip(1).Select(p => (int)p.Payload[1]));
        // The IDR's 2500 bytes after its header are cut into 1200, 1200 and 100, each behind a
        // two-byte FU prefix.
        Assert.Equal(new[] { 1202, 1202, 102 }, packets.Skip(1).Select(p => p.Payload.Length));
        Assert.Equal(idr.Skip(1), packets.Skip(1).SelectMany(p => p.Payload.Skip(2)));
    }

    [Fact]
    public void A_nal_whose_header_byte_is_01_keeps_its_header_after_the_start_code()
    {
        var sps = new byte[] { 0x67, 1, 2, 3, 4, 5 };
        var slice = new byte[] { 0x01, 0x9A, 0x02, 0x03 }; // NRI 0, type 1: a non-reference slice
        var frame = new byte[] { 0, 0, 0, 1 }.Concat(sps).Concat(new byte[] { 0, 0, 0, 1 }).Concat(slice).ToArray();

        var packets = new H264FrameErrorCorrection(NullLogger.Instance, 99, 0xCAFE).GetRtpPacketFromFrame(frame, 90000);

        // Each small NAL becomes one packet whose payload is the NAL without its start code, with
        // the 0x01 header byte kept.
        Assert.Equal(new[] { sps, slice }, packets.Select(p => p.Payload));
    }
}
