using System.Net;
using Microsoft.Extensions.Logging;
using SIPSorcery.SIP;
using TelnoVik.Talk.SipGateway.Fork;

namespace TelnoVik.Talk.Sip.Common.Fork;

/// <summary>
/// SIP TCP channel that, when the spam protector is on, refuses a second idle connection from one
/// address and bans an address whose connection closes before any SIP message arrived.
/// </summary>
public class TalkSipTcpChannel : SIPTCPChannel
{
    public TalkSipTcpChannel(IPEndPoint endPoint, ILogger logger, bool useDualMode, bool enableTcpSpamProtector)
        : base(endPoint, useDualMode)
    {
        _spamDetectionService = enableTcpSpamProtector ? new TcpSpamDetectionService(logger) : null;
    }

    protected override bool OnConnectionAccepted(IPEndPoint remoteEndPoint) =>
        _spamDetectionService?.ApproveConnection(remoteEndPoint) ?? true;

    protected override void OnSIPMessageReceived(IPEndPoint remoteEndPoint) =>
        _spamDetectionService?.HasSipData(remoteEndPoint);

    protected override void OnConnectionClosed(IPEndPoint remoteEndPoint) =>
        _spamDetectionService?.Disconnected(remoteEndPoint);

    private readonly TcpSpamDetectionService? _spamDetectionService;
}
