/*
 * Concurrent map from session id to the user session that the connection handler reads and
 * replaces.
 */
using System.Collections.Concurrent;

namespace TelnoVik.Talk.WebSockets;

public class WsDataStorage
{
    public ConcurrentDictionary<string, WsUserSession> Sessions { get; } = new ConcurrentDictionary<string, WsUserSession>();
}
