namespace TelnoVik.Talk.TelemetryMetrics;

/// <summary>
/// Values are explicit so stored or transmitted numbers keep meaning if members are reordered.
/// </summary>
public enum TelemetryMetricType
{
    Timing = 0,
    Increment = 1,
    Decrement = 2,
    /// <summary>
    /// A current value (e.g. the number of open connections) rather than a change.
    /// </summary>
    Number = 3
}
