/*
 * An RTCPeerConnection that adds NACK and NACK PLI feedback to every SDP answer it creates. The
 * base class builds the answer first, and the EnableNack and EnableNackPli extensions then edit it
 * before it is returned.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;
using SIPSorcery.Sys;
using TelnoVik.Talk.Common.WebRtc.Extensions;

namespace TelnoVik.Talk.Common.WebRtc;

public class NackPliRTCPeerConnection : RTCPeerConnection
{
    public NackPliRTCPeerConnection(RTCConfiguration configuration, int bindPort = 0, PortRange portRange = null, ILogger logger = null)
        : base(configuration, bindPort, portRange, false, logger)
    {
    }
    
    /// <inheritdoc />
    public override SDP CreateAnswer(IPAddress connectionAddress)
    {
        var answer = base.CreateAnswer(connectionAddress);
        answer.EnableNack();
        answer.EnableNackPli();
        return answer;
    }
}
