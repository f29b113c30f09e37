/*
 * Wraps the WebSocket of one incoming HTTP request as a JSON signalling channel. AcceptWebSocket
 * upgrades the request and starts a background receive loop. The loop reassembles each text
 * message, deserializes it into a SignallingMessage and raises MessageReceived on a chained task,
 * so handlers run one at a time in arrival order. SafeSend serializes outgoing messages with the
 * same camelCase, string-enum options. Close cancels the loop, closes and disposes the socket and
 * completes IsCompleted; the loop also calls Close when it ends by itself.
 */
using System.Buffers;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.SipGateway.Signalling;

namespace TelnoVik.Talk.SipGateway.Fork;

internal class WebSocketWebRtcSignalling
{
    public WebSocketWebRtcSignalling(HttpContext webSocketHttpContext, ILogger logger)
    {
        _webSocketHttpContext = webSocketHttpContext;
        _logger = logger;
    }

    /// <summary>
    /// Raised from Close just before disposal, once per accepted socket. It is skipped if the close
    /// handshake throws.
    /// </summary>
    public event Action? CloseWebSocket;
    public event Action<SignallingMessage>? MessageReceived;

    /// <summary>
    /// Completes on any Close call, including one made before a socket was accepted. It is only
    /// ever set to true.
    /// </summary>
    public Task<bool> IsCompleted => _taskCompletionSource.Task;

    public EndPoint UserEndPoint { get; }

    /// <summary>
    /// Does nothing once a socket exists. The receive loop is started without awaiting it, and
    /// accept failures are logged and rethrown to the caller.
    /// </summary>
    public async Task AcceptWebSocket()
    {
        if (_webSocket == null)
        {
            try
            {
                // Set before accepting so that the loop condition already holds when StartReceived
                // begins.
                _isConnecting = true;
                _webSocket = await _webSocketHttpContext.WebSockets.AcceptWebSocketAsync();

                _ = Task.Run(StartReceived);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Ошбика подключения входящего вебсокета");
                throw;
            }
        }
    }

    public async Task Close()
    {
        // The _isConnecting check lets only the first Close after accept tear the socket down.
        // Later calls just try to complete the task again, which has no further effect.
        if (_webSocket != null && _isConnecting)
        {
            _isConnecting = false;

            try
            {
                // Cancelling wakes a pending ReceiveAsync with OperationCanceledException. The
                // loop then stops because _isConnecting is already false.
                _receivedCancellationTokenSource.Cancel();
                // The close handshake is sent only while the state is still Open, so it is
                // skipped, for example, after the peer has already started closing.
                if (_webSocket.State == WebSocketState.Open)
                    await _webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "close", CancellationToken.None);

                CloseWebSocket?.Invoke();
                _webSocket.Dispose();
            }
            catch (Exception)
            {
            }
        }

        _taskCompletionSource.TrySetResult(true);
    }

    public string? GetQueryString(string paramName)
    {
        return _webSocketHttpContext.Request.Query.TryGetValue(paramName, out var roomName) ? roomName.ToString() : null;
    }

    /// <summary>
    /// Drops the message without error unless the socket is open. The send is not awaited, so the
    /// catch covers only encoding and starting the send.
    /// </summary>
    public void SafeSend(SignallingMessage message)
    {
        if (_webSocket == null || _webSocket.State != WebSocketState.Open)
        {
            return;
        }

        var messageJson = JsonSerializer.Serialize(message, _jsonOptions);
        try
        {
            var encoded = Encoding.UTF8.GetBytes(messageJson);
            _ = _webSocket.SendAsync(new ArraySegment<byte>(encoded), WebSocketMessageType.Text, true, CancellationToken.None);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Ошибка при отправке данных по вебсокету");
        }
    }

    private async Task StartReceived()
    {
        // Starts with a pooled buffer of at least 4096 bytes. The buffer is reused across messages
        // and grows by doubling for longer ones.
        var receiveBuffer = ArrayPool<byte>.Shared.Rent(4096);
        try
        {
            while (_isConnecting && _webSocket is {State: WebSocketState.Open})
            {
                try
                {
                    WebSocketReceiveResult? response = null;
                    var receiveBufferSegment = new ArraySegment<byte>(receiveBuffer);
                    
                    var bytesRead = 0;
                    // Reads frames until EndOfMessage. Each frame is appended at bytesRead, so a
                    // fragmented message ends up contiguous at the start of the buffer.
                    do
                    {
                        // When the buffer is full, rents one of at least double the size, copies
                        // the data, returns the old buffer and points the segment at the free
                        // tail. Example: after 4096 bytes fill a 4096-byte buffer, a buffer of
                        // 8192 bytes or more is rented, and the next read starts at offset 4096.
                        if (bytesRead == receiveBuffer.Length)
                        {
                            var oldLength = receiveBuffer.Length; 
                            var newLength = oldLength * 2;
                            
                            var oldBuffer = receiveBuffer;
                            var newBuffer = ArrayPool<byte>.Shared.Rent(newLength);
                            
                            Buffer.BlockCopy(receiveBuffer, 0, newBuffer, 0, receiveBuffer.Length);
                            
                            receiveBuffer = newBuffer;
                            ArrayPool<byte>.Shared.Return(oldBuffer);
                            
                            receiveBufferSegment = new ArraySegment<byte>(receiveBuffer, oldLength, receiveBuffer.Length - oldLength);
                        }

                        response = await _webSocket.ReceiveAsync(receiveBufferSegment, _receivedCancellationTokenSource.Token);
                        bytesRead += response.Count;
                        // The next read continues right after the data. If the buffer filled
                        // exactly, this segment is empty, and the check at the top of the loop
                        // grows the buffer before reading.
                        receiveBufferSegment = new ArraySegment<byte>(receiveBuffer, bytesRead, receiveBuffer.Length - bytesRead);
                    }
                    while (!response.EndOfMessage);

                    // Binary messages are skipped. A Close message starts Close without awaiting
                    // it; its frame carries no data bytes, so the bytesRead check below skips it.
                    switch (response.MessageType)
                    {
                        case WebSocketMessageType.Binary:
                            continue;
                        case WebSocketMessageType.Close:
                            _ = Close();
                            break;
                    }

                    if (bytesRead == 0) continue;

                    var receivedString = Encoding.UTF8.GetString(receiveBuffer.AsSpan(0, bytesRead));

                    // A body that fails to parse throws here. The general catch logs it, and the
                    // loop goes on to the next message.
                    var signallingMessage = JsonSerializer.Deserialize<SignallingMessage>(receivedString, _jsonOptions)!;

                    if (MessageReceived != null)
                    {
                        // Each handler call is chained after the previous one, so messages are
                        // handled one at a time in arrival order without blocking the receive
                        // loop.
                        _messageProcessing = _messageProcessing.ContinueWith(_ => MessageReceived?.Invoke(signallingMessage), TaskScheduler.Default);
                    }
                }
                catch (OperationCanceledException)
                {
                    // After a cancellation the loop checks its condition again and stops once
                    // Close has cleared _isConnecting.
                    _logger.LogInformation("Отключение веб сокета");
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Ошибка при получении данных по вебсокету");
                }
            }
        }
        finally
        {
            // Returns whichever buffer is current, which may be a grown one.
            ArrayPool<byte>.Shared.Return(receiveBuffer);
        }

        // Runs when the loop ends because the socket is no longer open, so subscribers and
        // IsCompleted are notified even if nobody called Close.
        await Close();

        _receivedCancellationTokenSource.Dispose();
    }

    private readonly ILogger _logger;
    private readonly HttpContext _webSocketHttpContext;

    private readonly TaskCompletionSource<bool> _taskCompletionSource = new();
    private readonly CancellationTokenSource _receivedCancellationTokenSource = new();
    /// <summary>
    /// Volatile because Close and the receive loop run on different threads and both read this
    /// flag.
    /// </summary>
    private volatile bool _isConnecting;

    private WebSocket? _webSocket;
    private Task _messageProcessing = Task.CompletedTask;
    
    private readonly JsonSerializerOptions _jsonOptions = new()
                                                          {
                                                              PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                                                              DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                                                              Converters = {new JsonStringEnumConverter()}
                                                          };
}
