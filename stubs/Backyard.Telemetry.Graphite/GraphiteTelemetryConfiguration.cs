// Stand-in for Backyard.Telemetry.Graphite.GraphiteTelemetryConfiguration (not served by any registry): where
// metrics go. 085 AddGraphiteTelemetrySettings binds it from the "Telemetry" section and sets Environment.
using Backyard.Telemetry;

namespace Backyard.Telemetry.Graphite;

public class GraphiteTelemetryConfiguration
{
    public HostingEnvironment Environment { get; set; }

    /// <summary>Carbon (Graphite) host; nothing is sent while it is empty.</summary>
    public string Host { get; set; }

    /// <summary>Carbon plaintext port.</summary>
    public int Port { get; set; } = 2003;

    /// <summary>First segment of every metric path, e.g. the application name.</summary>
    public string Prefix { get; set; }
}
