/*
 * Checks the RTCP packets the WebRtc layer builds in two ways: it compares their exact bytes, then
 * parses them back with SIPSorcery's own RTCP types, so the wire format is pinned from both sides.
 * It also drives NackPliAnalyzer with hand-made RTP packets and counts the key-frame requests it
 * makes through a stub IChannel. Each analyzer test builds its own KeyFrameCounter, so request
 * counts never carry over between tests.
 */
using Microsoft.Extensions.Logging.Abstractions;
using SIPSorcery.Net;
using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.Common.WebRtc.Analyzers;
using TelnoVik.Talk.Common.WebRtc.Extensions;
using TelnoVik.Talk.Common.WebRtc.Rtcp;
using Xunit;

namespace Tests.TelnoVikTalkCommonWebRtc;

public class RtcpTests
{
    [Fact]
    public void Nack_compound_packet_as_the_channel_sends_it_reads_back_as_generic_nack()
    {
        // CreateBLPMask(3) marks the three sequence numbers after PID 1000, and the parsed BLP of
        // 7 below is that mask with its low three bits set.
        var nack = TalkRTCPFeedback.CreateNACK(0x01020304, 0x0A0B0C0D, 1000, BitExtensions.CreateBLPMask(3));
        // With no report blocks, the receiver report is only its header and SSRC, and the NACK
        // feedback follows it in the same buffer; the parse below reads both sections back.
        var bytes = new TalkRTCPCompoundPacket(new TalkRTCPReceiverReport(0x01020304, new List<ReceiverReportBase>()), null) { Feedback = nack }.GetBytes();

        Assert.Equal(new byte[] { 0x80, 201, 0, 1, 1, 2, 3, 4, 0x81, 205, 0, 3, 1, 2, 3, 4, 0x0A, 0x0B, 0x0C, 0x0D, 0x03, 0xE8, 0x00, 0x07 }, bytes);
        // The bytes are parsed with SIPSorcery's RTCPCompoundPacket rather than the Talk types, so
        // they are shown to be readable by that parser and not only by the code that wrote them.
        var parsed = new RTCPCompoundPacket(bytes);
        Assert.Equal(0x01020304u, parsed.ReceiverReport.SSRC);
        Assert.Equal(RTCPFeedbackTypesEnum.Generic, parsed.Feedback.Header.FeedbackMessageType);
        // One tuple holds the PID, the BLP and the media SSRC, so a single failure message shows
        // all three values.
        Assert.Equal((1000, 7, 0x0A0B0C0Du), ((int)parsed.Feedback.PID, (int)parsed.Feedback.BLP, parsed.Feedback.MediaSSRC));
    }

    [Fact]
    public void Nack_reception_report_carries_both_ssrcs_whole()
    {
        // NackReceiverReport takes the lost count (3) directly and must give the same feedback
        // bytes as the compound path above, without the receiver report in front.
        var bytes = new NackReceiverReport(0x01020304, 0x0A0B0C0D, 1000, 3).GetBytes();

        Assert.Equal(new byte[] { 0x81, 205, 0, 3, 1, 2, 3, 4, 0x0A, 0x0B, 0x0C, 0x0D, 0x03, 0xE8, 0x00, 0x07 }, bytes);
        var parsed = new RTCPFeedback(bytes);
        // SenderSSRC and MediaSSRC are compared as full 32-bit values, so losing any byte of
        // either field would show here.
        Assert.Equal((0x01020304u, 0x0A0B0C0Du, 1000, 7), (parsed.SenderSSRC, parsed.MediaSSRC, (int)parsed.PID, (int)parsed.BLP));
    }

    [Fact]
    public void Remb_report_carries_the_bitrate_as_exponent_and_mantissa()
    {
        // The feedback lists one SSRC with a bitrate of 1,800,000; the expected bytes fix the
        // exponent and mantissa split and also the order of the ASCII REMB tag, the SSRC count and
        // the listed SSRC.
        var bytes = new RembReport(0x11223344, new List<long> { 0xAABBCCDD }, 1_800_000).GetBytes();

        Assert.Equal(new byte[]
        {
            0x8F, 206, 0, 5, 0x11, 0x22, 0x33, 0x44, 0, 0, 0, 0,
            (byte)'R', (byte)'E', (byte)'M', (byte)'B', 1, 0x0F, 0x6E, 0xE8, 0xAA, 0xBB, 0xCC, 0xDD
        }, bytes);
        // REMB travels as payload-specific feedback, so SIPSorcery reads its format as AFB and not
        // as a separate REMB type.
        var header = new RTCPHeader(bytes);
        Assert.Equal(PSFBFeedbackTypesEnum.AFB, header.PayloadFeedbackMessageType);
    }

    [Fact]
    public void Three_lost_video_packets_make_the_pli_analyzer_ask_for_a_key_frame()
    {
        var channel = new KeyFrameCounter();
        var analyzer = new NackPliAnalyzer(NullLogger.Instance, channel);

        // Sequence numbers 1 and 2 follow each other, so nothing is lost yet, and the audio packet
        // with sequence 9 must not count as a gap in the video stream.
        analyzer.Analyze(0, SDPMediaTypesEnum.video, Packet(1, 100));
        analyzer.Analyze(0, SDPMediaTypesEnum.video, Packet(2, 100));
        analyzer.Analyze(0, SDPMediaTypesEnum.audio, Packet(9, 100));
        Assert.Equal(0, channel.Requests);

        // The jump from 2 to 6 leaves 3, 4 and 5 missing, and this one packet leads to exactly one
        // key-frame request.
        analyzer.Analyze(0, SDPMediaTypesEnum.video, Packet(6, 200));
        Assert.Equal(1, channel.Requests);
    }

    [Fact]
    public void Two_lost_video_packets_in_two_frames_are_counted_once_and_ask_for_no_key_frame()
    {
        var channel = new KeyFrameCounter();
        var analyzer = new NackPliAnalyzer(NullLogger.Instance, channel);

        // Sequence numbers 2 and 4 are each skipped once, in the frames with timestamps 100 and
        // 200; after that, 5, 6 and 7 arrive in order, so only two packets are ever missing.
        analyzer.Analyze(0, SDPMediaTypesEnum.video, Packet(1, 100));
        analyzer.Analyze(0, SDPMediaTypesEnum.video, Packet(3, 100));
        analyzer.Analyze(0, SDPMediaTypesEnum.video, Packet(5, 200));
        analyzer.Analyze(0, SDPMediaTypesEnum.video, Packet(6, 300));
        analyzer.Analyze(0, SDPMediaTypesEnum.video, Packet(7, 400));

        Assert.Equal(0, channel.Requests);
    }

    /// <summary>
    /// Every test packet has a 10-byte payload; only the sequence number and the timestamp change
    /// from packet to packet.
    /// </summary>
    private static RTPPacket Packet(ushort sequenceNumber, uint timestamp) =>
        new() { Header = { SequenceNumber = sequenceNumber, Timestamp = timestamp }, Payload = new byte[10] };

    /// <summary>
    /// IChannel stub that records only RequestKeyFrame calls; every other member does nothing, and
    /// the events drop any handler added to them.
    /// </summary>
    private class KeyFrameCounter : IChannel
    {
        /// <summary>
        /// The asserts read this public field directly after each Analyze call.
        /// </summary>
        public int Requests;

        public Task RequestKeyFrame()
        {
            Requests++;
            return Task.CompletedTask;
        }

        public bool IsConnected => true;
        public event Func<Task>? OnKeyFrameRequested { add { } remove { } }
        public event OnRtpPacketReceived? OnRtpPacketReceived { add { } remove { } }
        public event Action? ScreenSharingStarted { add { } remove { } }
        public event Action? ScreenSharingStopped { add { } remove { } }
        public event Action<bool>? ScreenSharingPermissionChanged { add { } remove { } }
        public event Func<int, SDPMediaTypesEnum, Task>? TrackSyncSourceChanged { add { } remove { } }
        public event Action<byte, int>? RtpEventReceived { add { } remove { } }
        public event OnDisconnected? OnDisconnected { add { } remove { } }
        public void NotifyScreenSharingStarted() { }
        public void NotifyScreenSharingStopped() { }
        public void NotifyScreenSharingPermissionChanged(bool isScreenSharingAllowed) { }
        public Task SendRtpPacket(int index, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket) => Task.CompletedTask;
        public Task RetransmitRtpPacket(int index, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket) => Task.CompletedTask;
        public void SendNack(int index, SDPMediaTypesEnum mediaTypes, ushort sequenceNo, int count) { }
        public Task ReinitTrack(int streamIndex, SDPMediaTypesEnum mediaType) => Task.CompletedTask;
        public void SendRtpEvent(byte eventId, int duration) { }
        public Task SendAudio(uint durationRtpUnits, byte[] data) => Task.CompletedTask;
        public void Dispose() { }
    }
}
