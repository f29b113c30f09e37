/*
 * Bridges one incoming SIP call to one primary WebRTC peer and to any number of watcher peers. The
 * constructor subscribes to the SIP hangup and starts a one-shot inactivity timer. The first
 * RegisterBridgeWebRtcConnection builds the ChannelProxy that joins the call and the peer.
 * Watchers can attach only after that proxy exists; otherwise they are disposed. Hangup, the
 * inactivity timeout and the proxy's end callback all raise OnBridgeSessionEnd.
 */
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;
using TelnoVik.Talk.Common.Logs.Log;
using TelnoVik.Talk.Sip.Common.Codecs;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.SipGateway.Extensions;
using TelnoVik.Talk.SipGateway.Services;

namespace TelnoVik.Talk.SipGateway;

internal class SipToWebRtcBridgeSession : IDisposable
{
    public SipToWebRtcBridgeSession(Guid sessionId,
                                    IIncomingSipCall sipCall,
                                    ILogger contextLogger)
    {
        SessionId = sessionId;
        _sipCall = sipCall;
        _contextLogger = contextLogger;
        sipCall.OnHangup += SipCall_OnHungup;
        // A period of TimeSpan.Zero makes the timer fire once, 30000 ms after construction, and
        // never again.
        _timerToAnswer = new Timer(DisconnectSessionIfInactive, null, TimeSpan.FromMilliseconds(DisconnectInactiveSessionTimeoutMs), TimeSpan.Zero);
    }

    public Guid SessionId { get; }

    public IIncomingSipCall   SipCall                { get => _sipCall; }
    /// <summary>
    /// Becomes true once the first primary peer has been registered and stays true for the
    /// session's life.
    /// </summary>
    public bool               HasMcuConnection       { get => _webRtcPeer != null; }
    public DateTime           SessionCreatedTime     { get; init;} = DateTime.UtcNow;

    public void Dispose()
    {
        _sipCall?.Dispose();
        _webRtcPeer?.Dispose();
        _timerToAnswer.Dispose();
    }

    public async Task RegisterBridgeWebRtcConnection(IWebRtcPeer webRtcPeer)
    {
        // Only the first peer becomes the bridge. EndSession is handed to the proxy so that its
        // end is reported as the end of this session.
        if (_webRtcPeer == null)
        {
            _webRtcPeer = webRtcPeer;
            _proxyChannel = new ChannelProxy(_sipCall, _webRtcPeer, EndSession);
            _contextLogger.LogDebug("Подключение webRtcPeer для {sessionId}",SessionId);
            webRtcPeer.ContextLogger = _contextLogger.WithContext(
                new Dictionary<string, object>
                {
                    ["connectionType"] = "webRtcPeer",
                    ["sessionId"] = SessionId,
                });
            // The SIP connection is created before its codecs are read and set on the peer, so the
            // peer's media connection is built with the SIP call's codecs.
            await _sipCall.CreateConnection();
            webRtcPeer.SetCodecs(_sipCall.SipCodecsInformation);
            await webRtcPeer.CreatePeerMediaConnection();
            LogCodecs();
        }
        else
        {
            // A later primary peer does not replace the active one. Only its signalling connection
            // is moved onto the existing peer, so further signalling goes through the new socket.
            _webRtcPeer.SignallingConnection = webRtcPeer.SignallingConnection;
            _contextLogger.LogDebug("webRtcPeer был проигнорирован так как активная сессия для {sessionId} уже существует", SessionId);
        }
    }

    public async Task RegisterSipWatcher(IWebRtcPeer webRtcPeer)
    {
        // A watcher needs a primary peer registered first, because the proxy only exists after
        // that.
        if (_proxyChannel != null)
        {
            _contextLogger.LogDebug("Подключение webRtcPeer вотчера для {sessionId}", SessionId);
            webRtcPeer.ContextLogger = _contextLogger.WithContext(
                new Dictionary<string, object>
                {
                    ["connectionType"] = "watcher",
                });
            webRtcPeer.SetCodecs(_sipCall.SipCodecsInformation);
            await webRtcPeer.CreatePeerMediaConnection();
            // SIP watchers attach to the proxy's first channel. MCU watchers attach to the second.
            _proxyChannel.RegisterFirstChannelWatcher(webRtcPeer);
        }
        else
        {
            _contextLogger.LogDebug("webRtcPeer был проигнорирован так как активная сессия для {sessionId} еще не установлена", SessionId);
            webRtcPeer.Dispose();
        }
    }

    public async Task RegisterMcuWatcher(IWebRtcPeer webRtcPeer)
    {
        if (_proxyChannel != null)
        {
            _contextLogger.LogDebug("Подключение webRtcPeer вотчера для {sessionId}", SessionId);
            webRtcPeer.ContextLogger = _contextLogger.WithContext(
                new Dictionary<string, object>
                {
                    ["connectionType"] = "watcher",
                });
            webRtcPeer.SetCodecs(_sipCall.SipCodecsInformation);
            await webRtcPeer.CreatePeerMediaConnection();
            _proxyChannel.RegisterSecondChannelWatcher(webRtcPeer);
        }
        else
        {
            _contextLogger.LogDebug("webRtcPeer был проигнорирован так как активная сессия для {sessionId} еще не установлена", SessionId);
            webRtcPeer.Dispose();
        }
    }

    private void LogCodecs()
    {
        _contextLogger.LogDebug("Аудио кодек для сессии {sessionId} - {audioFormat}", SessionId, _sipCall.SipCodecsInformation.AudioFormat?.FormatName);
        // Video and slide codecs are logged only for calls that are not audio-only. A missing
        // format is logged as null.
        if (!_sipCall.SipCodecsInformation.IsOnlyAudio)
        {
            _contextLogger.LogDebug("Видео кодек для сессии {sessionId} - {videoFormat}", SessionId, _sipCall.SipCodecsInformation.VideoFormat?.VideoFormat.FormatName);
            _contextLogger.LogDebug("Видео кодек для слайдов для сессии {sessionId} - {videoFormat}", SessionId, _sipCall.SipCodecsInformation.SlidesVideoFormat?.VideoFormat.FormatName);
        }
    }

    public event OnBridgeSessionEnd OnBridgeSessionEnd;

    private async Task SipCall_OnHungup()
    {
        _contextLogger.LogInformation("Сброс вызова со стороны Sip");
        await EndSession();
    }

    /// <summary>
    /// This is the single point where hangup, timeout and proxy end all report to the owner of
    /// OnBridgeSessionEnd.
    /// </summary>
    private async Task EndSession()
    {
        await OnBridgeSessionEnd?.Invoke(this);
    }

    /// <summary>
    /// If the call is already active when the timer fires, the session is kept. Otherwise the call
    /// is rejected with ServerTimeout and the session is ended. The catch keeps exceptions from
    /// escaping this async void callback, which has no caller to observe them.
    /// </summary>
    private async void DisconnectSessionIfInactive(object state)
    {
        try
        {
            if (_sipCall.IsCallActive)
                return;
            _sipCall.RejectCall(RejectCallStatus.ServerTimeout);
            await EndSession();
        }
        catch (Exception e)
        {
            _contextLogger.LogWarning(e, "Ошибка при завершении сесси по неактивности");
        }
    }

    private const int DisconnectInactiveSessionTimeoutMs = 30000;

    private readonly IIncomingSipCall _sipCall;
    private readonly ILogger _contextLogger;
    private readonly Timer _timerToAnswer;
    private ChannelProxy _proxyChannel;
    private IWebRtcPeer _webRtcPeer;
}
