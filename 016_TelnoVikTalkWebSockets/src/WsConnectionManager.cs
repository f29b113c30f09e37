/*
 * Tracks open sockets by session id in a concurrent map, whose size is reported as Count and feeds
 * the connection metric. AddSocket uses the given id or a new GUID, stamps it on the socket and
 * replaces any socket already under that id.
 */
using System.Collections.Concurrent;

namespace TelnoVik.Talk.WebSockets;

public class WsConnectionManager
{
    public int Count => GetAll().Count;

    public ICollection<WebSocketWrapper> GetAll()
    {
        return _sockets.Values;
    }

    public string AddSocket(WebSocketWrapper socket, string? session = default)
    {
        var sessionId = string.IsNullOrEmpty(session) ? CreateConnectionId() : session;
        socket.SetSessionId(sessionId);
        RemoveSocket(sessionId);
        _sockets.TryAdd(sessionId, socket);

        return sessionId;
    }

    public void RemoveSocket(string sessionId)
    {
        _sockets.TryRemove(sessionId, out _);
    }

    private static string CreateConnectionId()
    {
        return Guid.NewGuid().ToString();
    }

    private readonly ConcurrentDictionary<string, WebSocketWrapper> _sockets = new ConcurrentDictionary<string, WebSocketWrapper>();
}
