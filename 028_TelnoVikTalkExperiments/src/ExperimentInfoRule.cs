/*
 * A targeting rule gives a share of users, optionally limited to listed domains.
 */
namespace TelnoVik.Talk.Experiments;

public class ExperimentInfoRule
{
    public int UserPercentage { get; private set; }
    public string[] Domains { get; private set; } = default!;

    /// <summary>
    /// Omitting domainUrls leaves Domains null, which the service treats like an empty list, so any
    /// domain matches.
    /// </summary>
    public static ExperimentInfoRule Create(int userPercentage, string[]? domainUrls = null) => new ExperimentInfoRule
        {
                        UserPercentage = userPercentage, Domains = domainUrls!
        };
}
