using System.Net.WebSockets;

namespace TelnoVik.Talk.WebSockets;

/// <summary>
/// A client's socket with the session id it was registered under. Sends are one at a time (a web socket allows no
/// overlapping sends); messages longer than the given size are sent uncompressed.
/// </summary>
public class WebSocketWrapper : IDisposable
{
    public WebSocketWrapper(WebSocket webSocket, int disableCompressionMessageSize)
    {
        _webSocket = webSocket;
        _disableCompressionMessageSize = disableCompressionMessageSize;
    }

    public string SessionId { get; private set; } = null!;
    public WebSocketState State => _webSocket.State;
    public WebSocketCloseStatus? CloseStatus => _webSocket.CloseStatus;

    public void SetSessionId(string sessionId)
    {
        SessionId = sessionId;
    }

    public async Task SendAsync(ArraySegment<byte> buffer, WebSocketMessageType messageType, bool endOfMessage, CancellationToken cancellationToken)
    {
        var flags = endOfMessage ? WebSocketMessageFlags.EndOfMessage : WebSocketMessageFlags.None;
        if (_disableCompressionMessageSize > 0 && buffer.Count > _disableCompressionMessageSize)
            flags |= WebSocketMessageFlags.DisableCompression;
        await _sendLock.WaitAsync(cancellationToken);
        try
        {
            await _webSocket.SendAsync(buffer, messageType, flags, cancellationToken);
        }
        finally
        {
            _sendLock.Release();
        }
    }

    public Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken)
    {
        return _webSocket.ReceiveAsync(buffer, cancellationToken);
    }

    /// <summary>Closes the socket unless it is already closed or aborted; a failing close is ignored.</summary>
    public async Task CloseAsync(WebSocketCloseStatus closeStatus, string? statusDescription, CancellationToken cancellationToken)
    {
        if (_webSocket.State is not (WebSocketState.Open or WebSocketState.CloseReceived))
            return;
        try
        {
            await _webSocket.CloseAsync(closeStatus, string.IsNullOrEmpty(statusDescription) ? null : statusDescription, cancellationToken);
        }
        catch (WebSocketException)
        {
        }
    }

    public void Dispose()
    {
        _webSocket.Dispose();
        _sendLock.Dispose();
    }

    private readonly WebSocket _webSocket;
    private readonly int _disableCompressionMessageSize;
    private readonly SemaphoreSlim _sendLock = new(1, 1);
}
