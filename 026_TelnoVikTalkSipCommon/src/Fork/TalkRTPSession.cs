/*
 * Specialises the library RTP session for calls. It builds the session config from the constructor
 * arguments, adjusts generated SDP answers and ignores null remote descriptions. Every channel the
 * base class creates is rewired so that RTP and control packets go through wrappers. The wrappers
 * still call the base OnReceive, but they log certain failures together with the packet bytes as
 * hex instead of letting those failures escape.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;
using SIPSorcery.SIP.App;
using SIPSorcery.Sys;
using TelnoVik.Talk.Common.WebRtc.Extensions;

namespace TelnoVik.Talk.Sip.Common.Fork;

public class TalkRTPSession : RTPSession
{
    private const string SipUserAgent = "ixnelio sip agent";

    private readonly ILogger _logger;

    public TalkRTPSession(
        bool isMediaMultiplexed,
        bool isRtcpMultiplexed,
        RtpSecureMediaOptionEnum rtpSecureMediaOption,
        ILogger logger,
        IPAddress? bindAddress = null,
        int bindPort = 0,
        PortRange? portRange = null,
        IPAddress? externalIp = null)
        : base(new RtpSessionConfig
               {
                   IsRtcpMultiplexed = isRtcpMultiplexed,
                   RtpSecureMediaOption = rtpSecureMediaOption,
                   BindPort = bindPort,
                   BindAddress = bindAddress,
                   RtpPortRange = portRange,
                   IsMediaMultiplexed = isMediaMultiplexed,
                   ExternalAddress = externalIp
               },
               logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Starts from the base answer. When a remote description is set and reports support, it turns
    /// on NACK, NACK with PLI and TMMBR feedback in the answer, each checked separately. The
    /// session name is then overwritten with the constant.
    /// </summary>
    public override SDP CreateAnswer(IPAddress? connectionAddress)
    {
        var answerSdp = base.CreateAnswer(connectionAddress);

        if (RemoteDescription?.IsNackSupported() == true)
            answerSdp.EnableNack();

        if (RemoteDescription?.IsNackPliSupported() == true)
            answerSdp.EnableNackPli();

        if (RemoteDescription?.IsTmmbrSupported() == true)
            answerSdp.EnableTmmbr();

        answerSdp.SessionName = SipUserAgent;
        return answerSdp;
    }

    public override SetDescriptionResultEnum SetRemoteDescription(SdpType sdpType, SDP? sessionDescription)
    {
        _logger.LogDebug("Получили новый SDP {sdpType}, {sessionDescription}", sdpType, sessionDescription?.ToString());
        // A null description is logged above and reported as OK without calling the base, so any
        // previous remote description stays in place.
        if (sessionDescription == null)
        {
            return SetDescriptionResultEnum.OK;
        }

        return base.SetRemoteDescription(sdpType, sessionDescription);
    }

    protected override RTPChannel CreateRtpChannel()
    {
        var rtpChannel = base.CreateRtpChannel();

        // Localize package processing
        rtpChannel.OnRTPDataReceived -= OnReceive;
        rtpChannel.OnControlDataReceived -= OnReceive;

        // The base handler is unsubscribed first so a packet is not handled by both it and the
        // wrapper. The wrappers call OnReceive themselves.
        rtpChannel.OnRTPDataReceived += InternalOnReceive;
        rtpChannel.OnControlDataReceived += InternalOnControlReceive;

        return rtpChannel;
    }

    /// <summary>
    /// A NotImplementedException from OnReceive is logged with a hex dump of the packet and
    /// swallowed. Any other exception is logged and rethrown to the channel.
    /// </summary>
    private void InternalOnReceive(int localPort, IPEndPoint remoteEndPoint, byte[] buffer)
    {
        try
        {
            OnReceive(localPort, remoteEndPoint, buffer);
        }
        // мы получили RTP пакет другого формата
        // https://github.com/sipsorcery-org/sipsorcery/blob/3787b160ac26514205dc92c0cc375ac1d428cd3d/src/net/RTPSession.cs#L3236
        catch (NotImplementedException e)
        {
            _logger.LogWarning(e, "Ошибка при обработке пакета с данными");
            _logger.LogWarning("Проблемный пакет: {packet}", buffer.HexStr());
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Ошибка при обработке пакета с данными");
            throw;
        }
    }

    /// <summary>
    /// Control packets also go to OnReceive. NotImplementedException and ApplicationException are
    /// logged with the hex dump and swallowed, while other exceptions propagate without being
    /// logged here.
    /// </summary>
    private void InternalOnControlReceive(int localPort, IPEndPoint remoteEndPoint, byte[] buffer)
    {
        try
        {
            OnReceive(localPort, remoteEndPoint, buffer);
        }
        // мы получили RTP пакет другого формата
        // https://github.com/sipsorcery-org/sipsorcery/blob/3787b160ac26514205dc92c0cc375ac1d428cd3d/src/net/RTPSession.cs#L3267
        catch (NotImplementedException e)
        {
            _logger.LogWarning(e, "Ошибка при обработке Control пакета");
            _logger.LogWarning("Проблемный пакет: {packet}", buffer.HexStr());
        }
        // мы получили RTP пакет другого формата
        // https://github.com/sipsorcery-org/sipsorcery/blob/3787b160ac26514205dc92c0cc375ac1d428cd3d/src/net/RTPSession.cs#L3256
        catch (ApplicationException e)
        {
            _logger.LogWarning(e, "Ошибка при обработке Control пакета");
            _logger.LogWarning("Проблемный пакет: {packet}", buffer.HexStr());
        }
    }
}
