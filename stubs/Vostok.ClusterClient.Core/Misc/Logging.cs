// Stand-in for Vostok.ClusterClient.Core (not served by any registry): how much the cluster client logs per request.
namespace Vostok.Clusterclient.Core.Misc;

public enum LoggingMode
{
    Detailed,
    SingleShortMessage,
    SingleVerboseMessage
}

public class LoggingOptions
{
    public LoggingMode LoggingMode { get; set; } = LoggingMode.Detailed;
    public bool LogRequestDetails { get; set; } = true;
    public bool LogResultDetails { get; set; } = true;
    public bool LogReplicaRequests { get; set; } = true;
    public bool LogReplicaResults { get; set; } = true;
}
