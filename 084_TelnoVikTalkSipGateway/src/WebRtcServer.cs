/*
 * Runs a WebSocket signalling server using the resolved server certificate and the configured
 * port. It routes each request by path to a primary, SIP-watcher or MCU-watcher registration. Each
 * accepted socket is wrapped in a WebRtcPeer and passed to the bridge session storage. Start
 * replaces any running server and reports failure as false instead of throwing.
 */
using System.Collections.Concurrent;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.WebSocketServer;
using TelnoVik.Talk.Sip.Common.Certificate;
using TelnoVik.Talk.SipGateway.Configuration;
using TelnoVik.Talk.SipGateway.Fork;
using TelnoVik.Talk.SipGateway.Services;

namespace TelnoVik.Talk.SipGateway;

internal class WebRtcServer : IWebRtcServer, IAsyncDisposable
{
    public WebRtcServer(ILogger<WebRtcServer> logger, ICertificateResolver certificateResolver, IBridgeSessionsStorage bridgeSessionsStorage, SipGatewayConfiguration configuration)
    {
        _logger = logger;
        _certificateResolver = certificateResolver;
        _bridgeSessionsStorage = bridgeSessionsStorage;
        _configuration = configuration;
    }

    public Task<bool> Start()
    {
        try
        {
            // Stopping the previous instance first lets Start be called again without leaving two
            // servers on the same port.
            _webSocketServer?.Stop();
            // Only the first item of the certificate resolver's result is used as the server
            // certificate.
            _webSocketServer = new WebSocketServer(_certificateResolver.ResolveServerCertificate().Item1, _configuration.WebSocketPort, _logger, WebSocketCallback);
            _webSocketServer.Run();
            _logger.LogInformation("Запущен WebRtcServer на порте {webSocketPort}", _configuration.WebSocketPort);
            return Task.FromResult(true);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Не удалось запустить WebRtcServer");
        }
        return Task.FromResult(false);
    }

    private async Task<bool> WebSocketCallback(HttpContext httpWebSocketContext)
    {
        var kestrelWebSocket = new WebSocketWebRtcSignalling(httpWebSocketContext, _logger);
        // Unknown paths return false without accepting the WebSocket.
        switch ((string)httpWebSocketContext.Request.Path)
        {
        case "/":
            await kestrelWebSocket.AcceptWebSocket();
            InitializeNewPeer(kestrelWebSocket);
            // The callback stays pending until the signalling socket completes, and it returns
            // that completion's result.
            return await kestrelWebSocket.IsCompleted;
        case "/watcher/sip":
            await kestrelWebSocket.AcceptWebSocket();
            InitializeNewSipWatcherPeer(kestrelWebSocket);
            return await kestrelWebSocket.IsCompleted;
        case "/watcher/mcu":
            await kestrelWebSocket.AcceptWebSocket();
            InitializeNewMcuWatcherPeer(kestrelWebSocket);
            return await kestrelWebSocket.IsCompleted;
        default:
            return false;
        }
    }

    private void InitializeNewPeer(WebSocketWebRtcSignalling peer)
    {
        _logger.LogDebug("Инициализация нового подключения по вебсокету");

        var webRtcPeer = new WebRtcPeer(peer, _logger, _configuration);

        // Registration runs on the thread pool without being awaited, so the callback proceeds
        // immediately to wait on the socket's completion.
        Task.Run(async () => await _bridgeSessionsStorage.RegisterWebRtcPeer(webRtcPeer));
    }

    private void InitializeNewSipWatcherPeer(WebSocketWebRtcSignalling peer)
    {
        _logger.LogDebug("Инициализация нового наблюдателя по вебсокету");

        var webRtcPeer = new WebRtcPeer(peer, _logger, _configuration);

        // The same pattern as the primary peer, but the storage routes this peer to a session as a
        // SIP-side watcher.
        Task.Run(async () => await _bridgeSessionsStorage.RegisterSipWatcher(webRtcPeer));
    }

    private void InitializeNewMcuWatcherPeer(WebSocketWebRtcSignalling peer)
    {
        _logger.LogDebug("Инициализация нового наблюдателя по вебсокету");

        var webRtcPeer = new WebRtcPeer(peer, _logger, _configuration);

        // The same pattern again, with the peer registered as an MCU-side watcher.
        Task.Run(async () => await _bridgeSessionsStorage.RegisterMcuWatcher(webRtcPeer));
    }

    public ValueTask DisposeAsync()
    {
        // Disposal only stops the server. Sessions already handed to storage are left to their own
        // lifetime.
        _webSocketServer?.Stop();
        return ValueTask.CompletedTask;
    }

    private readonly IBridgeSessionsStorage _bridgeSessionsStorage;
    private readonly ICertificateResolver _certificateResolver;
    private readonly SipGatewayConfiguration _configuration;
    private readonly ILogger<WebRtcServer> _logger;
    private WebSocketServer _webSocketServer;
}
