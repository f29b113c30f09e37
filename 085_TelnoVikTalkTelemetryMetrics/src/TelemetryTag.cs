/*
 * Null key becomes "untitled", null value "none"; with useInPath, dots become dashes, e.g. "1.2"
 * to "1-2".
 */
namespace TelnoVik.Talk.TelemetryMetrics;

public class TelemetryTag
{
    public TelemetryTag(string key, string? value, bool useInPath = false)
    {
        Key = key ?? "untitled";
        Value = value ?? "none";
        Value = useInPath ? Value.Replace(".", "-") : Value;
        UseInPath = useInPath;
    }

    public string Key { get; }
    public string Value { get; }
    public bool UseInPath { get; }
}
