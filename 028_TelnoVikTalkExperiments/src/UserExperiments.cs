/*
 * Holds the names of experiments found enabled for one request.
 */
namespace TelnoVik.Talk.Experiments;

public class UserExperiments
{
    /// <summary>
    /// Builds a new array on each read, in HashSet order rather than input order; Has matches
    /// exact, case-sensitive names.
    /// </summary>
    public string[] List => enabledExperiments.ToArray();

    public bool Has(string experimentName) => enabledExperiments.Contains(experimentName);

    internal UserExperiments(IEnumerable<string> enabledExperiments)
    {
        this.enabledExperiments = new(enabledExperiments);
    }

    public static readonly UserExperiments Empty = new(Array.Empty<string>());
    private readonly HashSet<string> enabledExperiments;
}
