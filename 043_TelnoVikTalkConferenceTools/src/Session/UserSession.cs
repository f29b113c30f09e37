/*
 * Runs one participant's membership in a conference room over XMPP on a websocket, tied to an
 * RTCPeerConnectionManager that carries the media. The constructor derives the room JID, builds
 * the connection and registers the Jingle handlers. On sign-in it sends the stream-management
 * enable, service, self and conference queries, presence and a room query, then starts a ping loop
 * whose timestamps mark the session live. Incoming elements are routed by tag name to processors
 * that store the resume id, answer ack requests with the handled-stanza count and clear resume
 * state. Socket errors with a resume id rebuild and resume the connection. Other failures, error
 * stanzas or exhausted retries close the session and raise OnDisconnected.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using SharpXMPP;
using SharpXMPP.XMPP;
using SharpXMPP.XMPP.Client.Elements;
using SIPSorcery.Net;
using TelnoVik.Talk.Common.WebRtc.Certificate;
using TelnoVik.Talk.ConferenceTools.Extensions;
using TelnoVik.Talk.ConferenceTools.Session.Handlers;

namespace TelnoVik.Talk.ConferenceTools.Session;

public class UserSession : IUserWebRtcSession, IAsyncDisposable
{
    public UserSession(ICertificateManager certificateManager, SessionUser sessionUser, UserSessionOptions options, ILogger logger)
    {
        _userSessionOptions = options;
        _sessionUser = sessionUser;
        _logger = logger;
        _jid = new JID(options.JitsiUserJid ?? DefaultJitsiUserJid);
        var roomJid = new JID($"{options.Room.ConferenceId}@muc.{_jid}");

        _xmppVariables = new XMPPVariables(roomJid);

        // The manager outlives reconnects: each rebuilt connection is handed this same instance.
        _rtcPeerConnectionManager = new RTCPeerConnectionManager(certificateManager, options.InitRtcPeerConnectionAction, options.RtcPeerConnectionOptions, _logger);

        InitCommandProcessors();

        BuildXmppConnection();
    }

    private SessionUser _sessionUser;
    /// <summary>
    /// Null until the first sign-in, so owner checks against it fail before then.
    /// </summary>
    private string? MyJid => _xmppVariables.SignInJid?.ToString();

    private readonly ILogger _logger;
    private readonly RTCPeerConnectionManager _rtcPeerConnectionManager;
    private XmppWebSocketConnection _connection;

    private readonly JID _jid;

    /// <summary>
    /// Ping period. IsLiveSession allows two extra seconds beyond it.
    /// </summary>
    private readonly int _pingSleepSeconds = 15;

    private const string DefaultJitsiUserJid = "meet.jitsi";
    private const string SystemOwnerId = "focus";

    /// <summary>
    /// Stanza counting starts only once the server's "enabled" reply has arrived.
    /// </summary>
    private bool _enabledReceived;
    /// <summary>
    /// Number of inbound iq, presence and message stanzas handled since enable. It is sent in acks
    /// and used as the resume point.
    /// </summary>
    private int _commandProcessedCount;
    private Task _pingTask;

    private readonly string[] _commandProcessesTagNames = new[] { "iq", "presence", "message" };
    private readonly XMPPVariables _xmppVariables;
    /// <summary>
    /// MinValue keeps the session not live until the first ping is sent.
    /// </summary>
    private DateTime _lastPing = DateTime.MinValue;

    /// <summary>
    /// Set from the "enabled" reply. A non-empty value allows resume, and any value makes SignIn
    /// skip the join sequence.
    /// </summary>
    private string _resumeId;
    /// <summary>
    /// While true, CanSendCommands is false, so pings and close commands wait until "resumed"
    /// arrives.
    /// </summary>
    private bool _resuming;
    private int _reconnectingCount;

    private readonly JsonSerializerOptions _options = new()
        {
            PropertyNameCaseInsensitive = true
        };

    private readonly UserSessionOptions _userSessionOptions;
    private readonly int _maxReconnectingCount = 3;

    private bool _isEnded = false;
    private bool _rtcEventsSubscribed;

    /// <summary>
    /// Commands need a signed-in JID, an unfinished session and no resume in progress.
    /// </summary>
    private bool CanSendCommands => !_isEnded && _xmppVariables.SignInJid != null && !_resuming;
    private bool IsSupportedResume() => !string.IsNullOrEmpty(_resumeId);
    /// <summary>
    /// With a 15 s period, a ping 16 s ago counts as live (16 &lt;= 17) and one 18 s ago does not.
    /// Both sides use local time.
    /// </summary>
    private bool IsLiveSession() => (DateTime.Now - _lastPing).TotalSeconds <= _pingSleepSeconds + 2;


    /// <summary>
    /// Processors for inbound elements only, keyed by local tag name; _commonProcessors run for
    /// inbound and outbound elements alike.
    /// </summary>
    private readonly ConcurrentDictionary<string, Func<XmppConnection, ElementArgs, Task>> _inputCommandProcessors = new();
    private readonly ConcurrentDictionary<string, Func<XmppConnection, ElementArgs, Task>> _commonProcessors = new();

    public event Func<Task>? OnSignIn;
    public event Func<Task>? OnAccepted;
    public event Func<Task>? OnDisconnected;
    public event Func<SessionUserAction, Task>? OnSessionUserAction;

    /// <summary>
    /// Creates a fresh connection with the Jingle handlers and event hooks. Hooks are removed from
    /// the previous connection first, so a discarded connection no longer calls back into this
    /// session.
    /// </summary>
    private void BuildXmppConnection()
    {
        // The field is null on the first call from the constructor.
        if (_connection != null!)
        {
            _connection.ConnectionFailed -= ConnectionFailedHandler;
            _connection.SignedIn -= SignedInHandler;

            _connection.Presence -= PresenceHandler;
            _connection.Element -= ElementHandler;
        }

        _connection = new XmppWebSocketConnection(_jid, websocketHost: _userSessionOptions.WebsocketUri, logger: _logger, eventResponses: true);
        // Handlers live on the connection's IqManager, so every rebuilt connection must add them
        // again.
        _connection.IqManager.PayloadHandlers.Add(new JingleSessionInitiateHandler(_rtcPeerConnectionManager, _xmppVariables, _logger));
        _connection.IqManager.PayloadHandlers.Add(new JingleSourceAddHandler(_rtcPeerConnectionManager, _logger));

        _connection.ConnectionFailed += ConnectionFailedHandler;
        _connection.SignedIn += SignedInHandler;

        _connection.Presence += PresenceHandler;
        _connection.Element += ElementHandler;
    }

    /// <summary>
    /// Connects, then waits for the first ping or the end of the session, whichever comes first,
    /// bounded by timeout in milliseconds. Returns false on timeout or when the session ended
    /// before becoming live.
    /// </summary>
    public async Task<bool> Start(int timeout)
    {
        await _connection.ConnectAsync();
        var isStarted = IsStarted();
        if (await Task.WhenAny(isStarted, Task.Delay(timeout)) != isStarted)
        {
            _logger.LogError("Сессия не стартанула за {timeout} ms для участника {userName}", timeout, _sessionUser.FirstName);
            return false;
        }

        // The task has finished at this point, so Result does not block.
        if (!isStarted.Result)
        {
            _logger.LogError("Сессия не стартанула.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Connects without waiting for sign-in or the first ping.
    /// </summary>
    public async Task Start()
    {
        await _connection.ConnectAsync();
    }

    /// <summary>
    /// CloseSession runs first because its leave messages need the open connection.
    /// </summary>
    public async Task Stop()
    {
        await CloseSession();
        _connection.Disconnect();
    }

    public void SendAudio(uint durationRtpUnits, byte[] sample)
    {
        if (_sessionUser.Muted) return;
        _rtcPeerConnectionManager.SendAudio(durationRtpUnits, sample);
    }

    /// <summary>
    /// Stores the new profile and re-announces it to the room through presence.
    /// </summary>
    public void UpdateUser(SessionUser sessionUser)
    {
        _sessionUser = sessionUser;
        var userInfo = _sessionUser.ToSessionUserInfo();
        var sendTrack = !(_userSessionOptions.RtcPeerConnectionOptions.SendLocalTracks);
        var presence = SessionCommands.Presence(_xmppVariables.RoomJid, _xmppVariables.SignInJid, _connection.Capabilities, userInfo, sendTrack);
        _connection.Send(presence);
    }

    public UserSessionAudioFormats GetAudioFormats()
    {
        return _rtcPeerConnectionManager.GetAudioFormats();
    }

    /// <summary>
    /// Polls every 100 ms. Returns true once a recent ping makes the session live, or false once
    /// the session has ended.
    /// </summary>
    private async Task<bool> IsStarted()
    {
        while (true)
        {
            if (IsLiveSession())
            {
                return true;
            }

            if (_isEnded)
            {
                return false;
            }

            await Task.Delay(100);
        }
    }

    /// <summary>
    /// Stops the peer connection manager, sends the leave messages when still allowed, then
    /// disposes the connection.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await _rtcPeerConnectionManager.DisposeAsync();
        await CloseSession();
        _connection.Dispose();
    }

    /// <summary>
    /// An async void event handler, so every exception is caught and logged here instead of
    /// escaping.
    /// </summary>
    private async void SignedInHandler(XmppConnection sender,
                                       SignedInArgs e)
    {
        try
        {
            // Stored before SignIn because its commands and the Jingle accept use this JID.
            _xmppVariables.SignInJid = e.Jid!;
            // Subscribed once; later sign-ins (stream resume) keep the existing forwarding.
            if (!_rtcEventsSubscribed)
            {
                _rtcEventsSubscribed = true;
                _rtcPeerConnectionManager.OnAccepted += async () =>
                    {
                        if (OnAccepted != null)
                        {
                            await OnAccepted();
                        }
                    };
                _rtcPeerConnectionManager.OnDisconnected += async () =>
                    {
                        if (OnDisconnected != null)
                        {
                            await OnDisconnected();
                        }
                    };
            }

            // On sign-ins after a resume id exists, SignIn returns at once, but OnSignIn is still
            // raised.
            await SignIn();
            if (OnSignIn != null)
            {
                await OnSignIn();
            }
        }
        catch (Exception exc)
        {
            _logger.LogError(exc, "Ошибка при инициализации сессии");
        }
    }

    /// <summary>
    /// Join sequence. Enable is sent without waiting, and its "enabled" reply is handled by
    /// ProcessEnable. The service, self and conference queries are awaited in order. Presence then
    /// goes to the room, a room query follows and the ping loop starts.
    /// </summary>
    private async Task SignIn()
    {
        // Once a resume id is known, a sign-in on a rebuilt connection neither rejoins nor starts
        // a second ping loop.
        if (_resumeId != null) return;

        var enableCommand = SessionCommands.Enable();
        _connection.Send(enableCommand);

        var getServices = SessionCommands.GetServices(_jid);
        await _connection.QueryAsync(getServices);

        var getSelfPingResult = SessionCommands.GetQuery(_xmppVariables.SignInJid, _jid);
        await _connection.QueryAsync(getSelfPingResult);

        var setConference = SessionCommands.SetConference(_xmppVariables.RoomJid, _jid);
        await _connection.QueryAsync(setConference);

        UpdateUser(_sessionUser);

        var getQuery = SessionCommands.GetQuery(null, _xmppVariables.RoomJid);
        _connection.Send(getQuery);

        // Started last, so Start(timeout) succeeds only after the full sequence has run.
        StartPingTask();
    }

    /// <summary>
    /// Also async void, so failures in recovery are logged here.
    /// </summary>
    private async void ConnectionFailedHandler(XmppConnection _,
                                               ConnFailedArgs e)
    {
        try
        {
            _logger.LogError(e.Exception, "Ошибка обработки: {message}", e.Message);
            // Resume is tried only for socket errors, once a resume id exists and the session is
            // not ended. Anything else stops the session.
            if (e.IsSocketError && IsSupportedResume() && !_isEnded)
            {
                await StartProcessResume();
            }
            else
            {
                await InternalStop();
            }
        }
        catch (Exception exc)
        {
            _logger.LogError(exc, "Не смогли обработать ошибку соединения к сокету");
        }
    }

    /// <summary>
    /// Rebuilds the connection and resumes the stream with the stored id and handled-stanza count.
    /// </summary>
    private async Task StartProcessResume()
    {
        // The check comes before the increment, so with a limit of 3 the counts 0 to 3 pass. That
        // gives four attempts; the next failure falls through to InternalStop. ProcessResume
        // resets the counter.
        if (_reconnectingCount <= _maxReconnectingCount)
        {
            _reconnectingCount++;
            // Set before reconnecting so pings and close commands wait for "resumed".
            _resuming = true;
            try
            {
                // The old connection is disposed first; BuildXmppConnection then detaches its
                // hooks and creates the replacement.
                _connection.Dispose();
                _logger.LogInformation("Пробуем переподключиться к сокету. Попытка {reconnectingCount}", _reconnectingCount);
                BuildXmppConnection();
                await _connection.ReconnectAsync(_resumeId, _commandProcessedCount);
                _logger.LogInformation("Успешно перезапустили подключение по веб сокету");

                // _resuming stays true until the server's "resumed" element reaches ProcessResume.
                return;
            }
            catch (Exception exc)
            {
                _logger.LogError(exc, "Ошибка при попытке возобновить подключение по сокету");
            }
        }

        _logger.LogError("Ошибка при попытке возобновить подключение по сокету");
        await InternalStop();
    }

    /// <summary>
    /// Turns room presence into participant events. Presences with no owner id, or from focus, are
    /// ignored. A departure of another participant is also passed to the peer connection manager.
    /// </summary>
    private void PresenceHandler(XmppConnection _,
                                 XMPPPresence presence)
    {
        var jid = presence.Jid;
        var isLeft = presence.Type == "unavailable";
        var ownerId = jid.GetOwnerId();
        if (ownerId == null || ownerId == SystemOwnerId) return;
        var sessionUserInfo = BuildSessionUserInfo(presence);

        if (OnSessionUserAction != null)
        {
            var sessionUser = sessionUserInfo?.ToSessionUser();

            var sessionUserAction = new SessionUserAction
                {
                    Jid = jid,
                    IsMe = jid == MyJid,
                    SessionUser = sessionUser,
                };

            // The departed source's audio SSRCs are looked up before ProcessLeft below runs.
            if (isLeft)
            {
                sessionUserAction.DisconnectedInfo = new SessionUserActionDisconnectedInfo
                {
                    AudioSsrcs = _rtcPeerConnectionManager.GetRemoteAudioSsrsc(jid.GetSourceId()!)
                };
            }

            OnSessionUserAction(sessionUserAction);
        }

        // The session's own departure does not reach ProcessLeft.
        if (isLeft && ownerId != MyJid.GetOwnerId())
        {
            _rtcPeerConnectionManager.ProcessLeft(jid.GetSourceId()!);
        }
    }

    /// <summary>
    /// Prefers the user-info JSON. Otherwise it builds an anonymous UserInfo from participant-info,
    /// using the anonymous id as key and the nick as first name. Returns null when neither element
    /// is present.
    /// </summary>
    private UserInfo? BuildSessionUserInfo(XMPPPresence presence)
    {
        var userInfoNode = presence.Element(XNamespace.Get("jabber:client") + "jitsi_participant_user-info");
        if (userInfoNode != null)
        {
            return JsonSerializer.Deserialize<UserInfo>(userInfoNode.Value, _options);
        }

        var participantInfoNode = presence.Element(XNamespace.Get("jabber:client") + "jitsi_participant_participant-info");
        if (participantInfoNode != null)
        {
            var anonymousSessionUserInfo = JsonSerializer.Deserialize<AnonymousSessionUserInfo>(participantInfoNode.Value, _options);
            if (anonymousSessionUserInfo != null)
            {
                return new UserInfo
                {
                    Key = anonymousSessionUserInfo.AnonymousId,
                    FirstName = presence.Nick,
                    IsAnonymous = true
                };
            }
        }

        return null;
    }

    /// <summary>
    /// Async void, so per-element exceptions are caught and logged. Processors run in the order an
    /// element is raised.
    /// </summary>
    private async void ElementHandler(XmppConnection _,
                                      ElementArgs e)
    {
        _logger.LogDebug("XMPP сообщение IsInput:{isInput} тело: {stanza}", e.IsInput, e.Stanza);
        try
        {
            var tagName = e.Stanza.GetTagName();
            if (e.IsInput)
            {
                if (_inputCommandProcessors.TryGetValue(tagName, out var processor))
                {
                    await processor(_connection!, e);
                }

                // Only iq, presence and message elements received after "enabled" are counted, and
                // only after their processor has run.
                if (_enabledReceived && _commandProcessesTagNames.Contains(tagName))
                {
                    _commandProcessedCount++;
                }
            }

            if (_commonProcessors.TryGetValue(tagName, out var commonProcessor))
            {
                await commonProcessor(_connection!, e);
            }
        }
        catch (Exception exc)
        {
            _logger.LogError(exc, "Ошибка при при обработке XMPP сообщения {stanza}", e.Stanza);
        }
    }

    /// <summary>
    /// Ends resume mode so commands flow again. It also resets the retry counter, so a later drop
    /// gets the full set of attempts.
    /// </summary>
    private Task ProcessResume(XmppConnection _,
                               ElementArgs __)
    {
        _resuming = false;
        _reconnectingCount = 0;
        _logger.LogInformation("Возобновили подключение к сессии");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Answers an ack request with the current handled-stanza count.
    /// </summary>
    private Task ProcessR(XmppConnection sender,
                          ElementArgs _)
    {
        var aCommand = SessionCommands.A(_commandProcessedCount);
        sender.Send(aCommand);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Any error element, sent or received, ends the whole session.
    /// </summary>
    private async Task ProcessError(XmppConnection _,
                                    ElementArgs e)
    {
        var id = e.Stanza.GetId();
        _logger.LogError("Получили получили ошибку в результате ответа XMPP. {stanzaId} {stanza}", id, e.Stanza);
        await InternalStop();
    }

    /// <summary>
    /// Sets the flag that starts stanza counting. A non-empty id attribute is kept as the resume
    /// id; an absent one leaves resume unsupported.
    /// </summary>
    private Task ProcessEnable(XmppConnection _,
                               ElementArgs e)
    {
        _enabledReceived = true;

        var resumeAttribute = e.Stanza.GetAttributeValue("id");
        if (!string.IsNullOrEmpty(resumeAttribute))
        {
            _resumeId = resumeAttribute;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Order matters: leave messages go out while the connection is open, then it is disposed,
    /// listeners are told, and media stops. Errors are logged, not rethrown.
    /// </summary>
    private async Task InternalStop()
    {
        try
        {
            await CloseSession();
            _connection.Dispose();
            if (OnDisconnected != null)
            {
                await OnDisconnected();
            }

            await _rtcPeerConnectionManager.Stop();
        }
        catch (Exception exc)
        {
            _logger.LogError(exc, "При остановке сессии возникла ошибка");
        }
    }

    /// <summary>
    /// Sends room leave, general unavailable and stream close, but only while commands are allowed.
    /// </summary>
    private async Task CloseSession()
    {
        try
        {
            if (CanSendCommands)
            {
                var presenceRoomUnavailable = SessionCommands.PresenceRoomUnavailable(_xmppVariables.RoomJid, _xmppVariables.SignInJid);
                await _connection.SendAsync(presenceRoomUnavailable);

                var presenceUnavailable = SessionCommands.PresenceUnavailable();
                await _connection.SendAsync(presenceUnavailable);

                var closeSessionCommand = SessionCommands.Close();
                await _connection.SendAsync(closeSessionCommand);
            }
        }
        catch (Exception exc)
        {
            _logger.LogError(exc, "Ошибка при попытке закрытия XMPP-сессии");
        }

        // Set even when nothing could be sent. This ends the ping loop and any IsStarted wait, and
        // blocks resume.
        _isEnded = true;
    }

    /// <summary>
    /// Runs until the session ends. While commands are blocked it polls every 100 ms; otherwise it
    /// pings, stamps the time and sleeps for the ping period. A failed send is logged and the loop
    /// goes on.
    /// </summary>
    private void StartPingTask()
    {
        var sleepDuration = TimeSpan.FromSeconds(_pingSleepSeconds);
        _pingTask = Task.Run(async () =>
            {
                while (!_isEnded)
                {
                    try
                    {
                        if (!CanSendCommands)
                        {
                            await Task.Delay(100);
                            continue;
                        }

                        var pingCommand = SessionCommands.GetPing(_jid);
                        await _connection.SendAsync(pingCommand);
                        _logger.LogInformation("Ping XMPP");
                        // Stamped only after a successful send, since IsLiveSession depends on it.
                        _lastPing = DateTime.Now;

                        await Task.Delay(sleepDuration);
                    }
                    catch (Exception exc)
                    {
                        _logger.LogWarning(exc, "Не смогли отправить Ping");
                    }
                }
            });
    }

    /// <summary>
    /// Maps stanza-management tags to processors. Error is common, so outbound errors end the
    /// session too.
    /// </summary>
    private void InitCommandProcessors()
    {
        _inputCommandProcessors["enabled"] = ProcessEnable;
        _inputCommandProcessors["r"] = ProcessR;
        _inputCommandProcessors["resumed"] = ProcessResume;
        _commonProcessors["error"] = ProcessError;
    }
}
