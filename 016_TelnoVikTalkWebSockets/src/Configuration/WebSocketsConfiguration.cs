namespace TelnoVik.Talk.WebSockets.Configuration;

/// <summary>Settings of the socket endpoint (section "WebSockets").</summary>
public class WebSocketsConfiguration
{
    public bool EnableCompression { get; init; }

    /// <summary>Messages longer than this go out uncompressed; 0 compresses all.</summary>
    public int DisableCompressionMessageSize { get; init; }

    /// <summary>A longer incoming message ends the connection.</summary>
    public int MaxMessageSizeInBytes { get; init; } = 1024 * 1024;
}
