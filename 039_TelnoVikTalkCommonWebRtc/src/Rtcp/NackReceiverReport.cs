/*
 * Builds one NACK entry to place in a TalkRTCPReceiverReport's list. ReceiverReportBase.GetBytes
 * later prepends the header set here and fills in its length. The constructor fixes the whole
 * payload, and nothing shown changes it afterwards.
 */
using SIPSorcery.Net;
using SIPSorcery.Sys;

using TelnoVik.Talk.Common.WebRtc.Extensions;

namespace TelnoVik.Talk.Common.WebRtc.Rtcp;

/// <summary>
/// NACK feedback carried as a reception report inside TalkRTCPReceiverReport. Its 12-byte payload
/// gives 16 bytes on the wire and a length field of 3.
/// </summary>
public class NackReceiverReport : ReceiverReportBase
{
    public NackReceiverReport(uint senderSrc, uint mediaSsrc, ushort seqNumber, int countPackets)
    {
        // The mask comes from the CreateBLPMask extension applied to countPackets and is written
        // right after the sequence number.
        var blp = countPackets.CreateBLPMask();
        var payload = new byte[12];
        // Layout, most significant byte first: sender SSRC in bytes 0–3, media SSRC in 4–7,
        // sequence number in 8–9, mask in 10–11. On little-endian hosts each value is
        // byte-reversed before copying.
        if (BitConverter.IsLittleEndian)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(senderSrc)), 0, payload, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(mediaSsrc)), 0, payload, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(seqNumber)), 0, payload, 8, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(blp)), 0, payload, 10, 2);
        }
        else
        {
            Buffer.BlockCopy(BitConverter.GetBytes(senderSrc), 0, payload, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(mediaSsrc), 0, payload, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(seqNumber), 0, payload, 8, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(blp), 0, payload, 10, 2);
        }

        Payload = payload;
        Header = new RTCPHeader(RTCPFeedbackTypesEnum.NACK);
    }
}
