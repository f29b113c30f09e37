/*
 * Takes each received message segment of a socket and learns when the socket disconnects, with the
 * error.
 */
using System.Net.WebSockets;

namespace TelnoVik.Talk.WebSockets;

public interface IWsConnectionHandler
{
    Task ReceiveAsync(WebSocketWrapper socket, WsHttpContextInfo wsContext, ArraySegment<byte> segment);

    void OnDisconnected(WebSocketWrapper socket, WebSocketError errorType);
}
