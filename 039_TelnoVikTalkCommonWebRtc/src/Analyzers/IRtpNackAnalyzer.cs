/*
 * Contract for components that receive RTP packets, NACK feedback and key-frame requests, keyed by
 * stream index and media type.
 */
using SIPSorcery.Net;

namespace TelnoVik.Talk.Common.WebRtc.Analyzers;

public interface IRtpNackAnalyzer : IDisposable
{
    void Analyze(int index, SDPMediaTypesEnum mediaTypes, RTPPacket packet);

    Task OnNackRequested(int index, SDPMediaTypesEnum mediaTypes, RTCPFeedback feedback);

    void OnPacketSend(int streamIndex, SDPMediaTypesEnum mediaType, RTPPacket rtpPacket);

    void OnRequestKeyFame();
}
