using System.Text.Json;
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.WebSockets;

public enum WsResponseStatus
{
    Ok,
    Error,
    Unknown,
    BadRequest,
    Unauthorized,
    SessionNotFound,
    HandlerError,
}

/// <summary>
/// The answer to a request: {"action", "requestId", "status", "data"} or, for a failure, {"action", "requestId",
/// "status", "error"}.
/// </summary>
public class WsResponse
{
    internal static readonly JsonSerializerOptions SerializerOptions = new(JsonSerializerDefaults.Web)
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase) },
    };

    public WsResponse(string? action, string? requestId, WsResponseStatus status, object? data, string? error)
    {
        Action = action;
        RequestId = requestId;
        Status = status;
        Data = data;
        Error = error;
    }

    public string? Action { get; }
    public string? RequestId { get; }
    public WsResponseStatus Status { get; }
    public object? Data { get; }
    public string? Error { get; }

    /// <summary>UTF-8 JSON of the answer, as it goes into a text message.</summary>
    public byte[] Serialize()
    {
        return JsonSerializer.SerializeToUtf8Bytes(this, SerializerOptions);
    }
}
