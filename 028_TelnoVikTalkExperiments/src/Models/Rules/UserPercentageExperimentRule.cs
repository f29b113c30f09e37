/*
 * Rolls an experiment out by percentage of user ids, optionally restricted to listed domains.
 */
namespace TelnoVik.Talk.Experiments.Models.Rules;

public class UserPercentageExperimentRule : PercentageExperimentRule
{
    public string[]? Domains { get; private set; }

    public override bool IsEnabled(ExperimentOptions options, int version)
    {
        // With a domain given and a non-empty Domains, an unlisted domain turns the rule off
        // before the user whitelist is consulted; a request with no domain skips this filter.
        if (!string.IsNullOrEmpty(options.DomainAddress) && Domains is { Length: > 0 } && !Domains.Contains(options.DomainAddress))
            return false;

        return IsEnabled(options.UserId, version);
    }

    public static UserPercentageExperimentRule Create(int percentage, string[]? domainUrls = null, HashSet<string>? whitelist = null)
    {
        return new UserPercentageExperimentRule
        {
            Percentage = percentage,
            Domains = domainUrls,
            Whitelist = whitelist,
        };
    }
}
