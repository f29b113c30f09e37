using System.Net.WebSockets;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.WebSockets.Helpers;

namespace TelnoVik.Talk.WebSockets.Extensions;

public static class WebSocketWrapperExtensions
{
    /// <summary>
    /// Reads one whole message into the buffer (into a larger array when it does not fit). A failed read, or a
    /// message over maxMessageSize, gives no body and the error that ends the connection.
    /// </summary>
    public static async Task<(WsBodyContent? Body, WebSocketError ErrorType)> SafeReadBody(this WebSocketWrapper socket, byte[] buffer, int maxMessageSize, ILogger logger)
    {
        var message = buffer;
        var count = 0;
        try
        {
            while (true)
            {
                if (count == message.Length)
                    Array.Resize(ref message, message.Length * 2);
                var result = await socket.ReceiveAsync(new ArraySegment<byte>(message, count, message.Length - count), CancellationToken.None);
                count += result.Count;
                if (maxMessageSize > 0 && count > maxMessageSize)
                {
                    logger.LogWarning("Размер websocket сообщения превышает {maxMessageSize} байт", maxMessageSize);
                    return (null, WebSocketError.Faulted);
                }
                if (result.EndOfMessage || result.MessageType == WebSocketMessageType.Close)
                    return (new WsBodyContent(result, new ArraySegment<byte>(message, 0, count)), WebSocketError.Success);
            }
        }
        catch (WebSocketException ex)
        {
            logger.LogInformation(ex, "Ошибка чтения websocket {wsErrorCode}", ex.WebSocketErrorCode);
            return (null, ex.WebSocketErrorCode);
        }
        catch (OperationCanceledException)
        {
            return (null, WebSocketError.ConnectionClosedPrematurely);
        }
    }
}
