/*
 * Describes one experiment: its name, a version that salts user bucketing, the rules under which
 * it turns on, and optional free-form data.
 */
using Backyard.Data;

namespace TelnoVik.Talk.Experiments;

public class ExperimentInfo : IHasPrimaryKey<string>
{
    public string Id { get; private set; } = default!;
    public string Name { get; private set; } = default!;
    public int Version { get; private set; }
    public ExperimentInfoRule[] Rules { get; private set; } = default!;
    public string? Data { get; private set; }

    /// <summary>
    /// Neither overload sets Id, so it keeps its default until something else assigns it.
    /// </summary>
    public static ExperimentInfo Create(string name, int version, ExperimentInfoRule[] rules) => new ExperimentInfo
        {
                        Name = name, Rules = rules, Version = version
        };

    public static ExperimentInfo Create(string name, int version, ExperimentInfoRule[] rules, string data) => new ExperimentInfo
        {
                        Name = name, Rules = rules, Version = version, Data = data
        };
}
