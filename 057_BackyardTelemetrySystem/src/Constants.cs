/*
 * Holds string constants for metric names; the monitors pass MetricPrefix as every metric's
 * prefix.
 */
namespace Backyard.Telemetry.System;

internal class Constants
{
    public const string MetricPrefix = "System";
    public const string GCMetric = "GC";
    public const string ThreadsMetric = "Threads";
    public const string MemoryMetric = "Memory";
}
