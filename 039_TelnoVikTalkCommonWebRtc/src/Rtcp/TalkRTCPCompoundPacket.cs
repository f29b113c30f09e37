/*
 * Joins several RTCP packets into one compound datagram. Each constructor sets one of the sender
 * or receiver report plus the SDES report; feedback and BYE can be attached through their setters
 * before GetBytes. GetBytes concatenates the parts in a fixed order and skips any that are null:
 * the sender report if set, otherwise the receiver report, then feedback, SDES and BYE.
 */
using System;
using System.Collections.Generic;

using SIPSorcery.Net;

namespace TelnoVik.Talk.Common.WebRtc.Rtcp;

public class TalkRTCPCompoundPacket : IReport
{
    public TalkRTCPCompoundPacket(RTCPSenderReport senderReport, RTCPSDesReport sdesReport)
    {
        SenderReport = senderReport;
        SDesReport = sdesReport;
    }

    public TalkRTCPCompoundPacket(TalkRTCPReceiverReport receiverReport, RTCPSDesReport sdesReport)
    {
        ReceiverReport = receiverReport;
        SDesReport = sdesReport;
    }

    public RTCPSenderReport? SenderReport { get; }
    public TalkRTCPReceiverReport? ReceiverReport { get; }
    public RTCPSDesReport? SDesReport { get; }
    public RTCPBye? Bye { get; set; }
    /// <summary>
    /// Typed as TalkRTCPFeedback, so GetBytes below calls that class's hiding method rather than
    /// the base one.
    /// </summary>
    public TalkRTCPFeedback Feedback { get; set; }

    public byte[] GetBytes()
    {
        // Both reports are null only when a constructor was given null.
        if (SenderReport == null && ReceiverReport == null)
            throw new ApplicationException("An RTCP compound packet must have either a Sender or Receiver report set.");

        var output = new List<byte>();
        output.AddRange(SenderReport != null ? SenderReport.GetBytes() : ReceiverReport!.GetBytes());

        if (Feedback != null)
            output.AddRange(Feedback.GetBytes());

        if (SDesReport != null)
            output.AddRange(SDesReport.GetBytes());

        if (Bye != null)
            output.AddRange(Bye.GetBytes());

        return output.ToArray();
    }
}
