using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.WebSockets;

/// <summary>The way back to the client of a session: the socket its messages go out on.</summary>
public class WsBackChannel
{
    public WsBackChannel(WebSocketWrapper socket, ILogger<WsBackChannel> logger)
    {
        Socket = socket;
        _logger = logger;
    }

    public WebSocketWrapper Socket { get; }

    private readonly ILogger<WsBackChannel> _logger;
}
