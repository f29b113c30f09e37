using System.Text.Json;

namespace TelnoVik.Talk.WebSockets;

/// <summary>
/// One message of a client: {"action", "requestId", "sessionId", "resumeSessionId", "data"}. The answers it creates
/// carry its action and request id back.
/// </summary>
public class WsRequest
{
    public WsRequest(WsHttpContextInfo context, JsonElement root)
    {
        Context = context;
        Action = GetString(root, "action");
        RequestId = GetString(root, "requestId");
        SessionId = GetString(root, "sessionId");
        ResumeSessionId = GetString(root, "resumeSessionId");
        _data = root.ValueKind == JsonValueKind.Object && root.TryGetProperty("data", out var data) ? data : default;
    }

    public WsHttpContextInfo Context { get; }
    public string? Action { get; }
    public string? RequestId { get; }
    public string? SessionId { get; }
    public string? ResumeSessionId { get; }

    /// <summary>The session of the request, set once it is found for a handler's action.</summary>
    public WsUserSession? UserSession { get; private set; }

    public void SetUserSession(WsUserSession userSession)
    {
        UserSession = userSession;
    }

    /// <summary>The "data" object read as T; a request without data gives an empty T.</summary>
    public T ReadData<T>()
        where T : new()
    {
        return _data.ValueKind is JsonValueKind.Undefined or JsonValueKind.Null
                   ? new T()
                   : _data.Deserialize<T>(WsResponse.SerializerOptions) ?? new T();
    }

    public WsResponse CreateResponse(object data)
    {
        return new WsResponse(Action, RequestId, WsResponseStatus.Ok, data, null);
    }

    public WsResponse CreateErrorResponse(string message, WsResponseStatus status = WsResponseStatus.Error)
    {
        return new WsResponse(Action, RequestId, status, null, message);
    }

    private static string? GetString(JsonElement root, string name)
    {
        return root.ValueKind == JsonValueKind.Object && root.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String
                   ? value.GetString()
                   : null;
    }

    private readonly JsonElement _data;
}
