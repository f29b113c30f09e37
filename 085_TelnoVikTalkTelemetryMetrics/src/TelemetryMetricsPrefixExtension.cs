/*
 * For example, prefix "calls" with host "a.b.c" gives "calls.a-b-c".
 */
namespace TelnoVik.Talk.TelemetryMetrics;

public static class TelemetryMetricsPrefixExtension
{
    public static string GetMetricPrefixWithHost(this string metricPrefix, string host)
    {
        return metricPrefix + "." + host.Replace('.', '-');
    }
}
