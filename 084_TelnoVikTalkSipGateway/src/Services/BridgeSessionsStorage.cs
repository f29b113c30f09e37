/*
 * Keeps the registry of live SIP-to-WebRTC bridge sessions, keyed by a session Guid, and drives an
 * incoming SIP call through setup. An incoming call is accepted, checked for shared codecs and
 * checked against the API, and only then is a session created and stored. The API is then asked to
 * connect its side to that session. Later WebRTC connections (the bridge peer and the SIP or MCU
 * watchers) carry the same Guid and are routed to the stored session. When a session reports its
 * end, it is removed, disposed and counted in the failure metrics.
 */
using System.Collections.Concurrent;
using System.Diagnostics.Metrics;
using TelnoVik.Talk.Client;
using TelnoVik.Talk.Client.Entities.Request;
using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.Sip.Common.Codecs;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.SipGateway.Configuration;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.SipGateway.Services;

internal class BridgeSessionsStorage : IBridgeSessionsStorage
{
    public BridgeSessionsStorage(
        IApiClient apiClient,
        SipGatewayConfiguration sipGatewayConfiguration,
        ILogger<BridgeSessionsStorage> logger,
        IDdosProtection ddosProtection,
        INetworkEndpointResolver networkEndpointResolver,
        ITalkMeterFactory metricService)
    {
        _apiClient = apiClient;
        _sipGatewayConfiguration = sipGatewayConfiguration;
        _logger = logger;
        _ddosProtection = ddosProtection;
        _networkEndpointResolver = networkEndpointResolver;

        // The gauge reads the live session count each time the meter is observed; _sessions is
        // already initialised here because field initialisers run before the constructor body.
        metricService.CreateObservableGauge(
            "calls",
            () => _sessions.Count);

        _failedRtpConnections = metricService.CreateCounter<int>("failed_rtp_connections", "Counts the number of calls for which RTP connection could not be established");
        _mcuConnectionTime = metricService.CreateHistogram<int>("mcu_connection_time", "Mcu connection to session time");
        _mcuConnectionTimeout = metricService.CreateCounter<int>("mcu_connection_timeout", "Mcu connection timeout");
    }

    /// <summary>
    /// Every failure path cancels the call and disposes it, including any exception thrown along
    /// the way. Success only means that the connect request was accepted; the session then waits in
    /// _sessions for RegisterWebRtcPeer.
    /// </summary>
    public async Task RegisterIncomingSipCall(IIncomingSipCall sipCall,
                                              ILogger contextLogger)
    {
        try
        {
            await sipCall.AcceptCall();
            contextLogger.LogInformation("Входящий звонок на номер {sipNumber}", sipCall.SipNumber);
            // A call with no codec in common with the gateway is dropped right after it is
            // accepted, before any API call is made.
            if (sipCall.SipCodecsInformation.IsIncorrect)
            {
                contextLogger.LogInformation("Не удалось найти общих кодеков");
                sipCall.Dispose();
                return;
            }

            var sipNumberExist = await _apiClient.EnsureSipNumberExist(new EnsureSipNumberExistRequest
            {
                SipNumber = sipCall.SipNumber,
                PinCode = sipCall.PinCode,
            }, sipCall.RemoteIpAddress);

            if (!sipNumberExist.IsSuccessful)
            {
                sipCall.CancelInviteCall();
                // The pin code is never logged. It is replaced by "***" when present and by an
                // empty string otherwise.
                contextLogger.LogWarning("Не удалось обработать входящий sip звонок {sipNumber}, пин-код {pinCode}. Ошибка {errorMessage}. Код: {errorCode}. RemoteIpAddress: {remoteIpAddress}.  StatusCode: {statusCode}",
                                         sipCall.SipNumber,
                                         string.IsNullOrEmpty(sipCall.PinCode) ? string.Empty : "***",
                                         sipNumberExist.Error?.ErrorMessage,
                                         sipNumberExist.Error?.ErrorCode,
                                         sipCall.RemoteIpAddress,
                                         (int)sipNumberExist.StatusCode);
                sipCall.Dispose();
                return;
            }

            // The caller's endpoint is whitelisted only after the API has confirmed the number and
            // pin code.
            _ddosProtection.AddEndpointWhiteList(sipCall.IpEndPoint);

            // The session must be stored before the API is asked to connect, because the WebRTC
            // peer that follows looks the session up by this id.
            var sessionId = CreateBridgeSession(sipCall, contextLogger);
            var resolvedHostName = await _networkEndpointResolver.ResolveIpOrHostNameEndpoint(_sipGatewayConfiguration.SipHostName);
            contextLogger.LogInformation("HostName для {sessionId}: {hostName}", sessionId, resolvedHostName);
            IncomingCallOption incomingCallOption;
            if (sipCall.SipCodecsInformation.IsOnlyAudio)
            {
                incomingCallOption = new IncomingCallOption
                {
                    IsVideoCall = false,
                    ServerPort = _sipGatewayConfiguration.WebSocketPort,
                    ServerHostName = resolvedHostName,
                    SipContact = sipCall.Contact
                };
            }
            else
            {
                // The null-forgiving access assumes that any call which is not audio-only carries
                // a video format. The picker receives the offered format together with the
                // configured aspect ratio, pixel budget, allowed frame rates and resolution
                // levels, and it favours the highest frame rate.
                var displayResolution = DisplayResolutionPicker.PickDisplayResolution(sipCall.SipCodecsInformation.VideoFormat!.Value.VideoFormat,
                                                                                      _sipGatewayConfiguration.AspectRatioWidth,
                                                                                      _sipGatewayConfiguration.AspectRatioHeight,
                                                                                      _sipGatewayConfiguration.TargetPixelPerFrame,
                                                                                      pickerStrategy: DisplayResolutionPickerStrategy.BestFps,
                                                                                      availableFps: _sipGatewayConfiguration.AvailableFps,
                                                                                      resolutionLevels: _sipGatewayConfiguration.ResolutionLevels);

                contextLogger.LogDebug("Для сессии {sessionId} выбраны параметры видео {width}x{height} {framePerSecond} fps", sessionId, displayResolution.Width, displayResolution.Height, displayResolution.FramePerSecond);

                incomingCallOption = new IncomingCallOption
                {
                    IsVideoCall = true,
                    ServerPort = _sipGatewayConfiguration.WebSocketPort,
                    ServerHostName = resolvedHostName,
                    Fps = displayResolution.FramePerSecond,
                    VideoWidth = displayResolution.Width,
                    VideoHeight = displayResolution.Height,
                    SipContact = sipCall.Contact
                };
            }

            contextLogger.LogInformation("Подключение сессии {sessionId}", sessionId);
            var incomingSipCallResponse = await _apiClient.ConnectToIncomingSipCall(new IncomingSipCallRequest
            {
                SessionId = sessionId,
                IncomingCallOption = incomingCallOption,
                RoomName = sipNumberExist.Response.RoomName,
                DomainId = sipNumberExist.Response.DomainId,
                PinCode = sipCall.PinCode,
            }, sipCall.RemoteIpAddress);

            if (!incomingSipCallResponse.IsSuccessful)
            {
                sipCall.CancelInviteCall();
                sipCall.Dispose();
                contextLogger.LogInformation("Не удалось вызвать коннектор к сип звонку {sipNumber}. Ошибка {errorMessage}. Код: {errorCode}",
                                             sipCall.SipNumber,
                                             incomingSipCallResponse.Error?.ErrorMessage,
                                             incomingSipCallResponse.Error?.ErrorCode);
            }
        }
        catch (Exception ex)
        {
            contextLogger.LogError(ex, "Возникла ошибка при обработке входящего sip звонка");
            sipCall.CancelInviteCall();
            sipCall.Dispose();
        }
    }

    public async Task RegisterWebRtcPeer(IWebRtcPeer webRtcPeer)
    {
        try
        {
            // The session id comes from the peer itself. A null id, or one with no stored session,
            // leads to the peer being disposed below.
            var sessionId = webRtcPeer.GetSessionId();
            _logger.LogInformation("Подключение WebRtc для сессии {sessionId}", sessionId);

            if (sessionId.HasValue && _sessions.TryGetValue(sessionId.Value, out var session))
            {
                // Measures the time from session creation to the arrival of the bridge peer. For
                // example, a session created at 12:00:00.000 and joined at 12:00:01.250 records
                // 1250; the cast to int truncates fractional milliseconds.
                var delta = DateTime.UtcNow - session.SessionCreatedTime;
                _mcuConnectionTime.Record((int)delta.TotalMilliseconds);
                await session.RegisterBridgeWebRtcConnection(webRtcPeer);
                return;
            }

            _logger.LogInformation("Сессия {sessionId} не найдена.", sessionId);
            webRtcPeer.Dispose();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Возникла ошибка при обработке входящего webRtc соединения");
        }
    }

    /// <summary>
    /// Returns a copy taken at the time of the call, so callers can iterate it while sessions are
    /// added or removed concurrently.
    /// </summary>
    public IReadOnlyList<SipToWebRtcBridgeSession> GetSessions()
    {
        return _sessions.Values.ToList();
    }

    /// <summary>
    /// Uses the same lookup-or-dispose pattern as RegisterWebRtcPeer, but attaches the peer as a
    /// watcher of the SIP-side stream and records no timing.
    /// </summary>
    public async Task RegisterSipWatcher(IWebRtcPeer webRtcPeer)
    {
        try
        {
            var sessionId = webRtcPeer.GetSessionId();
            _logger.LogInformation("Подключение WebRtc для сессии {sessionId}", sessionId);
            if (sessionId.HasValue && _sessions.TryGetValue(sessionId.Value, out var session))
            {
                await session.RegisterSipWatcher(webRtcPeer);
                return;
            }

            _logger.LogInformation("Сессия {sessionId} не найдена.", sessionId);
            webRtcPeer.Dispose();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Возникла ошибка при подключеии наблюдателя к Sip потоку");
        }
    }

    /// <summary>
    /// Uses the same lookup-or-dispose pattern, attaching the peer as a watcher of the MCU-side
    /// stream.
    /// </summary>
    public async Task RegisterMcuWatcher(IWebRtcPeer webRtcPeer)
    {
        try
        {
            var sessionId = webRtcPeer.GetSessionId();
            _logger.LogInformation("Подключение WebRtc для сессии {sessionId}", sessionId);
            if (sessionId.HasValue && _sessions.TryGetValue(sessionId.Value, out var session))
            {
                await session.RegisterMcuWatcher(webRtcPeer);
                return;
            }

            _logger.LogInformation("Сессия {sessionId} не найдена.", sessionId);
            webRtcPeer.Dispose();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Возникла ошибка при подключеии наблюдателя к MCU потоку");
        }
    }

    /// <summary>
    /// Creates a fresh Guid, tags the call's logging context with it, stores the session and
    /// subscribes to its end event. The Guid is returned so the caller can pass it to the API.
    /// </summary>
    private Guid CreateBridgeSession(IIncomingSipCall sipCall,
                                     ILogger contextLogger)
    {
        var sessionId = Guid.NewGuid();
        contextLogger.LogInformation("Создание bridge сессии с id {sessionId} для звонка на номер {sipNumber}", sessionId, sipCall.SipNumber);
        sipCall.SetSessionIdContext(sessionId.ToString());
        var bridgeSession = new SipToWebRtcBridgeSession(sessionId, sipCall, contextLogger);
        // The result of TryAdd is ignored; a newly generated Guid is not expected to be present
        // already.
        _sessions.TryAdd(sessionId, bridgeSession);
        bridgeSession.OnBridgeSessionEnd += SipToWebRtcSession_OnBridgeSessionEnd;
        return sessionId;
    }

    /// <summary>
    /// Runs when a session ends. It removes the session from the registry, disposes it, and then
    /// counts at most one failure. A session that never got an MCU connection counts as an MCU
    /// timeout. A session that connected to the MCU but received no RTCP reports on the SIP side
    /// counts as a failed RTP connection. Any other session is not counted.
    /// </summary>
    private Task SipToWebRtcSession_OnBridgeSessionEnd(SipToWebRtcBridgeSession bridgeSession)
    {
        _logger.LogInformation("Удаление bridge сессии с id {sessionId}", bridgeSession.SessionId);
        _sessions.TryRemove(bridgeSession.SessionId, out _);
        bridgeSession.Dispose();
        if (!bridgeSession.HasMcuConnection)
        {
            _logger.LogInformation("MCU не был подключен {sessionId}", bridgeSession.SessionId);
            _mcuConnectionTimeout.Add(1);
        }
        else if (!bridgeSession.SipCall.HasReceivedRtpReports)
        {
            _logger.LogInformation("В подключении отсутствовали RTCP репорты {sessionId}", bridgeSession.SessionId);
            _failedRtpConnections.Add(1);
        }

        // The handler does its work synchronously, so it returns an already completed task to
        // satisfy the event's Task-returning signature.
        return Task.CompletedTask;
    }

    /// <summary>
    /// The registry is concurrent because sessions are added from SIP call handling, read from
    /// WebRTC registrations and removed from end events.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, SipToWebRtcBridgeSession> _sessions = new();
    private readonly IApiClient _apiClient;
    private readonly ILogger<BridgeSessionsStorage> _logger;
    private readonly IDdosProtection _ddosProtection;
    private readonly INetworkEndpointResolver _networkEndpointResolver;
    private readonly SipGatewayConfiguration _sipGatewayConfiguration;

    private readonly Counter<int> _failedRtpConnections;
    private readonly Histogram<int> _mcuConnectionTime;
    private readonly Counter<int> _mcuConnectionTimeout;
}
