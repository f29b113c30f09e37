using System.Net.WebSockets;

namespace TelnoVik.Talk.WebSockets.Helpers;

/// <summary>A whole incoming message: the last frame's result and the bytes of all its frames.</summary>
public record WsBodyContent(WebSocketReceiveResult Result, ArraySegment<byte> Content);
