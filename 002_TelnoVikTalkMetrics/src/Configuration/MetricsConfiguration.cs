/*
 * Settings for sending metric events: the target endpoint, the topic and its key, and the
 * buffering applied before sending.
 */
namespace TelnoVik.Talk.Metrics.Configuration;

public class MetricsConfiguration
{
    public string Endpoint        { get; set; } = null!;
    public string Topic           { get; set; } = null!;
    public string Key             { get; set; } = null!;
    public int    BufferCapacity  { get; set; }
    public int    SendPeriodInMs  { get; set; }
}
