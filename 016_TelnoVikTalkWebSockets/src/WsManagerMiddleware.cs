/*
 * Accepts WebSocket upgrades and runs the whole lifetime of one connection. Invoke accepts with
 * compression set by configuration, wraps the socket with the configured
 * DisableCompressionMessageSize, and labels the log context. Receive then resolves a connection
 * handler from a fresh service scope and feeds it each message until a read fails or the peer
 * closes. It then calls OnDisconnected with the last read's error and closes and disposes the
 * socket. Messages are processed one at a time, each awaited before the next read.
 */
using System.Net.WebSockets;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.WebSockets.Configuration;
using TelnoVik.Talk.WebSockets.Extensions;
using TelnoVik.Talk.WebSockets.Helpers;

namespace TelnoVik.Talk.WebSockets;

public class WsManagerMiddleware
{
    public WsManagerMiddleware(
        RequestDelegate next,
        IServiceProvider serviceProvider,
        WebSocketsConfiguration configuration,
        ILogger<WsManagerMiddleware> logger)
    {
        _serviceProvider = serviceProvider;
        _configuration = configuration;
        _logger = logger;
    }

    public async Task Invoke(HttpContext context)
    {
        LogTopLevelContextScope.Context.Set("entryType", "websocket");

        // Non-WebSocket requests are logged and get no further processing; the next delegate is
        // not called.
        if (!context.WebSockets.IsWebSocketRequest)
        {
            _logger.LogWarning("Не websoсket запрос на websocket endpoint");
            return;
        }

        WebSocketWrapper socket;
        try
        {
            var webSocket = await context.WebSockets.AcceptWebSocketAsync(new WebSocketAcceptContext
            {
                DangerousEnableCompression = _configuration.EnableCompression,
            });
            socket = new WebSocketWrapper(webSocket, _configuration.DisableCompressionMessageSize);
        }
        catch (WebSocketException ex)
        {
            // A failed handshake is logged and the request ends without any session.
            _logger.LogWarning(ex, "Ошибка приёма соединения websoсket соединения");
            return;
        }

        LogTopLevelContextScope.Context.Set("websocketId", socket.GetLogId());

        _logger.LogInformation("Websocket подсоединён");

        try
        {
            await Receive(socket, context);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Ошибка обработки websoсket соединения");
            // Rethrows after logging so the failure still reaches the ASP.NET Core pipeline.
            throw;
        }
    }

    private async Task Receive(WebSocketWrapper socket, HttpContext context)
    {
        // The scope lives as long as the connection, so scoped services behind the handler are
        // shared by all its messages and disposed when it ends.
        using var scope = _serviceProvider.CreateScope();
        var wsHandler = scope.ServiceProvider.GetRequiredService<IWsConnectionHandler>();
        var wsContext = WsHttpContextInfo.CreateFromHttpContext(context);

        // ⚠️ Lack of awaiting ResponseAsync() requests may lead to overlapping segment buffer contents
        var buffer = new byte[IncomingBufferSize];

        (WsBodyContent? body, var errorType) = await socket.SafeReadBody(buffer, _configuration.MaxMessageSizeInBytes, _logger);
        // The loop stops on a failed read (null body) or a close frame, and the errorType from
        // that last read goes to OnDisconnected.
        while ((body is not null) && !body.Result.CloseStatus.HasValue
                                  && body.Result.MessageType != WebSocketMessageType.Close)
        {
            try
            {
                // An exception from one message is logged and the loop keeps reading.
                await wsHandler.ReceiveAsync(socket, wsContext, body.Content);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка обработки websoсket собщения");
            }

            (body, errorType) = await socket.SafeReadBody(buffer, _configuration.MaxMessageSizeInBytes, _logger);
        }

        try
        {
            wsHandler.OnDisconnected(socket, errorType);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Ошибка обработки закрытия websoсket соединения");
        }

        // Replies with the peer's close status and description, or with Empty and an empty
        // description after a failed read.
        await socket.CloseAsync(body?.Result.CloseStatus ?? WebSocketCloseStatus.Empty, body is not null ? body.Result.CloseStatusDescription : string.Empty, CancellationToken.None);
        socket.Dispose();
    }

    private readonly IServiceProvider _serviceProvider;
    private readonly WebSocketsConfiguration _configuration;
    private readonly ILogger<WsManagerMiddleware> _logger;

    /// <summary>
    /// Size of the receive buffer reused for every read on a connection; the per-message limit is
    /// the separate MaxMessageSizeInBytes setting.
    /// </summary>
    private const int IncomingBufferSize = 1024 * 4;
}
