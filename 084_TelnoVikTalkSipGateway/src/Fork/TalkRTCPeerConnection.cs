/*
 * Extends the library peer connection so that every answer SDP it creates enables NACK and NACK
 * PLI feedback. It also reports RTCP multiplexing as always on.
 */
using Microsoft.Extensions.Logging;

using SIPSorcery.Net;
using SIPSorcery.Sys;

using TelnoVik.Talk.Common.WebRtc.Extensions;

#pragma warning disable CA1416

namespace TelnoVik.Talk.SipGateway.Fork;

public class TalkRTCPeerConnection : RTCPeerConnection
{
    /// <summary>
    /// The base constructor's fourth argument is fixed to false, so callers of this type cannot set
    /// it.
    /// </summary>
    public TalkRTCPeerConnection(RTCConfiguration configuration, int bindPort = 0, PortRange portRange = null, ILogger logger = null)
        : base(configuration, bindPort, portRange, false, logger)
    {
    }

    public bool IsRtcpMultiplexed => true;

    public override SDP CreateAnswer(System.Net.IPAddress connectionAddress)
    {
        var sdp = base.CreateAnswer(connectionAddress);
        sdp.EnableNack();
        sdp.EnableNackPli();
        return sdp;
    }
}
