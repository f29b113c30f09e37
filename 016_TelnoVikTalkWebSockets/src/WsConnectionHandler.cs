/*
 * Routes each JSON message on a WebSocket connection and manages the user session bound to it.
 * ReceiveAsync parses the message and handles connect and ping without a session. Every other
 * action needs a session id whose stored session is bound to this very socket. Such actions are
 * handled inline (change_name, auth, set_device_type) or passed to a handler type looked up by
 * action name and resolved from the service provider. Connect authenticates, picks or reuses a
 * session id, registers the socket with WsConnectionManager and stores a WsUserSession in
 * WsDataStorage, while OnDisconnected undoes both. Presence online and offline events are queued
 * for non-anonymous users only, and every reply goes through ResponseAsync, which logs send errors
 * instead of throwing them.
 */
using System.Diagnostics;
using System.Net.WebSockets;
using System.Text.Json;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Data;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.EventBus.Client;
using TelnoVik.Talk.TelemetryMetrics;
using TelnoVik.Talk.WebSockets.Authorization;
using TelnoVik.Talk.WebSockets.Data;

namespace TelnoVik.Talk.WebSockets;

public class WsConnectionHandler : IWsConnectionHandler
{
    public WsConnectionHandler(
        WsHandlerRegistration registeredHandler,
        ILogger<WsBackChannel> channelLogger,
        ILogger<WsConnectionHandler> logger,
        IServiceProvider serviceProvider,
        WsConnectionManager wsConnectionManager,
        IAnonymousTokenHandler tokenHandler,
        IQueuedPresenceEventSender queuedPresenceEventSender,
        WsDataStorage dataStorage,
        TelemetryInstrumentation telemetryInstrumentation)
    {
        WsConnectionManager = wsConnectionManager;
        _registeredHandler = registeredHandler;
        _channelLogger = channelLogger;
        _logger = logger;
        _serviceProvider = serviceProvider;
        _tokenHandler = tokenHandler;
        _queuedPresenceEventSender = queuedPresenceEventSender;
        _dataStorage = dataStorage;
        _activitySource = telemetryInstrumentation.ActivitySource;
    }

    /// <summary>
    /// Finalizes a session when its socket closes: it removes the session from storage and the
    /// connection manager, destroys it with the close error, and queues an offline presence event
    /// for non-anonymous users. A socket with no session id assigned is ignored.
    /// </summary>
    public virtual void OnDisconnected(WebSocketWrapper socket, WebSocketError errorType)
    {
        _logger.LogInformation("Websocket разсоединён");

        var wsSessionId = socket.SessionId;
        if (string.IsNullOrEmpty(wsSessionId))
            return;
        if (_dataStorage.Sessions.TryGetValue(wsSessionId, out var wsSession))
        {
            // A resumed session gets a new back channel on the newer socket, so when the older
            // socket closes afterwards it must not tear down the session now served by its
            // replacement.
            if (!ReferenceEquals(wsSession.BackChannel.Socket, socket))
            {
                _logger.LogInformation("Финализация WebSocket-сессии отменена: сокет изменился");
                return;
            }

            _dataStorage.Sessions.TryRemove(wsSessionId, out _);
            WsConnectionManager.RemoveSocket(wsSessionId);
            wsSession.Destroy(errorType);

            // The socket's session id serves as the device id, matching the one sent with the
            // online event in Connect and Authenticate.
            if (!wsSession.User.IsAnonymous)
                SendPresenceOffline(wsSession.User.DomainId, wsSession.User.UserId, socket.SessionId);
        }
        else
            _logger.LogWarning("Не найден сессия {wsSessionId} для websocket", wsSessionId);
    }

    private void SendPresenceOffline(string domainId, string userId, string deviceId)
    {
        _queuedPresenceEventSender.EnqueueOffline(domainId, userId, deviceId);
    }

    private WsConnectionManager WsConnectionManager { get; }

    /// <summary>
    /// Sends a serialized reply as one text frame. Closed sockets are skipped, a send gets 10
    /// seconds before cancellation, and each failure is only logged, so callers can await it
    /// without handling errors.
    /// </summary>
    public async Task ResponseAsync(WebSocketWrapper socket, WsResponse response)
    {
        if (socket.State != WebSocketState.Open || socket.CloseStatus.HasValue)
        {
            _logger.LogInformation("Websocket не открыт при попытке отослать сообщение");
            return;
        }

        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        try
        {
            await socket.SendAsync(
                response.Serialize(),
                WebSocketMessageType.Text,
                true,
                cts.Token);
        }
        catch (WebSocketException wsEx)
        {
            _logger.LogWarning(wsEx, "Ошибка {wsErrorCode} отсылки данных в websocket", wsEx.WebSocketErrorCode);
        }
        catch (OperationCanceledException cEx)
        {
            _logger.LogWarning(cEx, "Ошибка отсылки данных в websocket");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Ошибка отсылки данных в websocket");
        }
    }

    /// <summary>
    /// Entry point for each received message: it parses the JSON, opens a log scope with the
    /// request ids, and dispatches by action. Malformed JSON is logged and gets no reply.
    /// </summary>
    public async Task ReceiveAsync(WebSocketWrapper socket, WsHttpContextInfo wsContext, ArraySegment<byte> segment)
    {
        Activity.Current = null; // We don't want to use HTTP activity here which is apparently started somewhere upper in the stack
        using var receiveActivity = _activitySource.StartActivity(
            "ReceiveAsync",
            ActivityKind.Internal);

        JsonDocument root;
        try
        {
            root = JsonDocument.Parse(segment);
        }
        catch (JsonException ex)
        {
            _logger.LogWarning(ex, "Ошибка десериализации websocket сообщения");
            return;
        }

        var request = new WsRequest(wsContext, root.RootElement);
        var requestLogContextProperties = new List<(string, object)>
        {
            ("wsRequestAction", request.Action),
            ("wsRequestId", request.RequestId),
            ("wsRequestResumeSessionId", request.ResumeSessionId),
            ("wsRequestSessionId", request.SessionId),
        };

        using var requestContextScope = LogContextScope.Create(requestLogContextProperties);

        // connect and ping need no existing session, so they are handled before the session check
        // below.
        if (request.Action == "connect")
        {
            var authenticator = GetAuthenticator(request);
            await ResponseAsync(socket, await Connect(request, socket, authenticator));
            return;
        }

        if (request.Action == "ping")
        {
            await ResponseAsync(socket, await Pong(request));
            return;
        }

        if (string.IsNullOrEmpty(request.SessionId))
        {
            _logger.LogWarning("В запросе websocket не указан session id");
            await ResponseAsync(socket, request.CreateErrorResponse("Provide session id", WsResponseStatus.SessionNotFound));
            return;
        }

        // The session must exist and be bound to this socket, so one connection cannot act on a
        // session id owned by another socket.
        if (!_dataStorage.Sessions.TryGetValue(request.SessionId, out var wsUserSession)
            || !ReferenceEquals(wsUserSession.BackChannel.Socket, socket))
        {
            _logger.LogWarning("Не найдена websocket сессия запроса");
            await ResponseAsync(socket, request.CreateErrorResponse("No session found", WsResponseStatus.SessionNotFound));
            return;
        }

        if (request.Action == "change_name")
        {
            await ChangeAnonymousName(request, wsUserSession);
            await ResponseAsync(socket, request.CreateResponse(new { success = true }));
            return;
        }

        if (request.Action == "auth")
        {
            var authenticator = GetAuthenticator(request);
            await ResponseAsync(socket, await Authenticate(request, socket, authenticator));
            return;
        }

        if (request.Action == "set_device_type")
        {
            // Unrecognised device type strings fall back to Unknown, but the raw string is still
            // written to the log context.
            var setDeviceTypeRequestData = request.ReadData<WsSetDeviceTypeRequest>();
            wsUserSession.SetDeviceType(GetDeviceType(setDeviceTypeRequestData.DeviceType));
            LogTopLevelContextScope.Context.Set("deviceType", setDeviceTypeRequestData.DeviceType);
            await ResponseAsync(socket, request.CreateResponse(new { success = true }));
            return;
        }

        // Only actions routed to registered handlers get the session attached to the request.
        request.SetUserSession(wsUserSession);
        IWsRequestHandler? handler;
        try
        {
            // Resolution throws when the handler type is missing from the service provider, and
            // that becomes a HandlerError reply carrying the exception message.
            handler = WsRequestHandler(request);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Cannot create handler for action {wsRequestAction}", request.Action);
            await ResponseAsync(socket, request.CreateErrorResponse(ex.Message, WsResponseStatus.HandlerError));

            return;
        }

        // A null handler means either the action is not registered or the resolved service does
        // not implement IWsRequestHandler.
        if (handler is null)
        {
            _logger.LogError("No specified handler found for {wsRequestAction}", request.Action);
            var errorMessage = "No specified handler found for " + request.Action;
            await ResponseAsync(socket, request.CreateErrorResponse(errorMessage, WsResponseStatus.HandlerError));

            return;
        }

        // Handler failures map to replies. JSON errors give BadRequest with the parser message,
        // TalkExceptionBase is logged at its own severity and gives Unknown, and any other
        // exception gives the default error status of CreateErrorResponse.
        try
        {
            await ResponseAsync(socket, await handler.Handle(request));
        }
        catch (JsonException ex)
        {
            _logger.LogError(ex, "Ошибка обработки websocket запроса");
            await ResponseAsync(socket, request.CreateErrorResponse("Bad request: " + ex.Message, WsResponseStatus.BadRequest));
        }
        catch (TalkExceptionBase ex)
        {
            LogRecordBuilder.Create(ex.LogSeverity, ex, "Ошибка обработки websocket запроса")
                            .AddLogRecordInfoFrom(ex)
                            .LogTo(_logger);
            await ResponseAsync(socket, request.CreateErrorResponse("Error during request processing", WsResponseStatus.Unknown));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Ошибка обработки websocket запроса");
            await ResponseAsync(socket, request.CreateErrorResponse("Error during request processing"));
        }
    }

    /// <summary>
    /// Picks the keyed authenticator from the request data: an empty or missing ApiKey selects
    /// AuthenticatorType.Default, any other value AuthenticatorType.ApiKey.
    /// </summary>
    private IWsAuthenticator GetAuthenticator(WsRequest request)
    {
        var authRequest = request.ReadData<WsAuthenticateRequestData>();
        return _serviceProvider.GetRequiredKeyedService<IWsAuthenticator>(string.IsNullOrEmpty(authRequest.ApiKey)
                                                                              ? AuthenticatorType.Default
                                                                              : AuthenticatorType.ApiKey);
    }

    private IWsRequestHandler? WsRequestHandler(WsRequest request)
    {
        if (!_registeredHandler.Types.TryGetValue(request.Action, out var handlerType))
            return null;

        return _serviceProvider.GetRequiredService(handlerType) as IWsRequestHandler;
    }

    /// <summary>
    /// Authenticates the caller and opens or resumes a session, and authentication failures give
    /// Unauthorized with the exception message. A resume id is kept when it is unknown to storage
    /// or its stored session belongs to the same user, so an unknown non-empty resume id becomes
    /// the session id as is.
    /// </summary>
    internal async Task<WsResponse> Connect(WsRequest request, WebSocketWrapper socket, IWsAuthenticator authenticator)
    {
        WsUserInfo userInfo;
        try
        {
            userInfo = await authenticator.Authenticate(request);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Ошибка websocket аутентификации");
            return request.CreateErrorResponse("Authentication fails: " + ex.Message, WsResponseStatus.Unauthorized);
        }

        var resumeSessionId = request.ResumeSessionId;
        if (!string.IsNullOrEmpty(resumeSessionId)
            && _dataStorage.Sessions.TryGetValue(resumeSessionId, out var resumedSession)
            && !IsSameUser(resumedSession.User, userInfo))
        {
            _logger.LogWarning("Websocket сессия {wsSessionId} принадлежит другому пользователю", resumeSessionId);
            resumeSessionId = null;
        }

        // The result is the kept resume id, or a new GUID string when there is none, and it is
        // stamped on the socket.
        var sessionId = WsConnectionManager.AddSocket(socket, resumeSessionId);
        var connectRequestData = request.ReadData<WsConnectRequest>();

        // Only version 1 passes: a missing version matches neither pattern and is treated as 1
        // below, while 0 or 2 are rejected.
        if (connectRequestData.ApiVersion is < 1 or > 1)
        {
            _logger.LogWarning("Неподдерживаемая версия API");
            return request.CreateErrorResponse("Unsupported API version");
        }

        // Client id falls back to the session id when the client sends none.
        var wsUserSession = new WsUserSession(
            sessionId,
            userInfo,
            new WsBackChannel(socket, _channelLogger),
            connectRequestData.ClientId ?? sessionId,
            connectRequestData.ClientType,
            connectRequestData.ApiVersion ?? 1,
            connectRequestData.WebAppVersion);

        // A session still stored under this id, such as the one being resumed, is destroyed as
        // closed prematurely before the new one takes its place; its old socket then fails the
        // socket check in OnDisconnected.
        if (_dataStorage.Sessions.TryRemove(sessionId, out var oldSession))
            oldSession.Destroy(WebSocketError.ConnectionClosedPrematurely);
        // TryAdd fails only if another connect stored a session under this id between the removal
        // above and this add.
        if (!_dataStorage.Sessions.TryAdd(sessionId, wsUserSession))
        {
            _logger.LogWarning("Websocket сессия {wsSessionId} уже зарегистрирована", sessionId);
            return request.CreateErrorResponse("Session already registered");
        }

        SetTopLevelLogCntextProperties(wsUserSession);

        _logger.LogInformation("Websocket аутентифицирован");

        // Online presence is queued only for non-anonymous users that have both a user id and a
        // domain id.
        if (!userInfo.IsAnonymous)
            if (!string.IsNullOrEmpty(userInfo.UserId) && !string.IsNullOrEmpty(userInfo.DomainId))
                SendPresenceOnline(userInfo.DomainId, userInfo.UserId, socket.SessionId);

        return request.CreateResponse(new WsAuthenticateResponseData
        {
            SessionId = sessionId,
            AnonymousId = userInfo.AnonymousId,
        });
    }

    /// <summary>
    /// Two identities match when anonymity and domain agree and then the anonymous id or the user
    /// id, whichever applies, is equal. Example: an anonymous and a signed-in identity in the same
    /// domain never match.
    /// </summary>
    private static bool IsSameUser(WsUserInfo existing, WsUserInfo current)
    {
        if (existing.IsAnonymous != current.IsAnonymous || !Equals(existing.DomainId, current.DomainId))
            return false;

        return existing.IsAnonymous
            ? Equals(existing.AnonymousId, current.AnonymousId)
            : Equals(existing.UserId, current.UserId);
    }

    private void SendPresenceOnline(string domainId, string userId, string deviceId)
    {
        _queuedPresenceEventSender.EnqueueOnline(domainId, userId, deviceId);
    }

    /// <summary>
    /// Re-authenticates a connected socket by replacing the user info of its existing session in
    /// place, keeping the session id. ReceiveAsync reaches here only after finding a stored session
    /// bound to this socket, which is looked up again by the socket's own session id.
    /// </summary>
    private async Task<WsResponse> Authenticate(WsRequest request, WebSocketWrapper socket, IWsAuthenticator authenticator)
    {
        WsUserInfo userInfo;
        try
        {
            userInfo = await authenticator.Authenticate(request);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Ошибка websocket аутентификации");
            return request.CreateErrorResponse("Authentication fails: " + ex.Message, WsResponseStatus.Unauthorized);
        }

        var sessionId = socket.SessionId;
        if (!_dataStorage.Sessions.TryGetValue(sessionId, out var wsUserSession))
        {
            _logger.LogWarning("Websocket сессия {wsSessionId} не зарегистрирована", sessionId);
            return request.CreateErrorResponse("Session not exists");
        }

        wsUserSession.UpdateUserInfo(userInfo);

        SetTopLevelLogCntextProperties(wsUserSession);

        _logger.LogInformation("Websocket переаутентифицирован");

        if (!userInfo.IsAnonymous)
            if (!string.IsNullOrEmpty(userInfo.UserId) && !string.IsNullOrEmpty(userInfo.DomainId))
                SendPresenceOnline(userInfo.DomainId, userInfo.UserId, socket.SessionId);

        return request.CreateResponse(new WsAuthenticateResponseData
        {
            SessionId = sessionId,
            AnonymousId = userInfo.AnonymousId,
        });
    }

    /// <summary>
    /// Writes connection-wide log properties after each connect or auth. Anonymous sessions log
    /// their anonymous id and name as the actor, signed-in ones their user id, key and login.
    /// </summary>
    private void SetTopLevelLogCntextProperties(WsUserSession session)
    {
        var properties = new List<(string, object)>
        {
            ("wsSessionId", session.UniqueId),
            ("wsClientId", session.ClientId),
            ("wsClientType", session.ClientType),
            ("domainId", session.User.DomainId),
        };

        if (session.User.IsAnonymous)
        {
            properties.Add(("actorType", "anonymous"));
            properties.Add(("actorId", session.User.AnonymousId));
            properties.Add(("anonymousId", session.User.AnonymousId));
            properties.Add(("anonymousName", session.User.AnonymousName));
        }
        else
        {
            properties.Add(("actorType", "user"));
            properties.Add(("actorId", session.User.UserId));
            properties.Add(("userId", session.User.UserId));
            properties.Add(("userKey", session.User.UserKey));
            properties.Add(("userLogin", session.User.Login));
        }

        LogTopLevelContextScope.Context.Set(properties);
    }

    private Task<WsResponse> Pong(WsRequest request)
    {
        return Task.FromResult(request.CreateResponse(new { pong = true }));
    }

    /// <summary>
    /// Case-insensitive enum parse; numeric strings also parse, even when they name no defined
    /// member.
    /// </summary>
    private DeviceType GetDeviceType(string deviceTypeStr)
    {
        if (Enum.TryParse(deviceTypeStr, true, out DeviceType deviceType))
            return deviceType;

        _logger.LogWarning("Не удалось распознать полученный тип устройства - {deviceTypeStr}", deviceTypeStr);
        return DeviceType.Unknown;
    }

    /// <summary>
    /// The session and the log context take the new name for any session. Only anonymous sessions
    /// also pass it to the token handler along with their domain and sign-in token.
    /// </summary>
    private async Task ChangeAnonymousName(WsRequest request, WsUserSession wsUserSession)
    {
        var changeAnonymousNameRequest = request.ReadData<WsChangeAnonymousNameRequest>();
        wsUserSession.ChangeAnonymousName(changeAnonymousNameRequest.NewName);

        LogTopLevelContextScope.Context.Set("anonymousName", changeAnonymousNameRequest.NewName);

        if (!wsUserSession.IsAnonymous)
            return;

        var userInfo = wsUserSession.User;
        await _tokenHandler.ChangeAnonymousName(userInfo.DomainId, userInfo.SignInToken, changeAnonymousNameRequest.NewName);
    }

    private readonly ILogger<WsConnectionHandler> _logger;
    private readonly IQueuedPresenceEventSender _queuedPresenceEventSender;
    private readonly ILogger<WsBackChannel> _channelLogger;

    private readonly IServiceProvider _serviceProvider;
    private readonly IAnonymousTokenHandler _tokenHandler;
    private readonly WsHandlerRegistration _registeredHandler;
    private readonly WsDataStorage _dataStorage;
    private ActivitySource _activitySource;
}
