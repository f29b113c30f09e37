/*
 * Describes one stored experiment and decides whether it is on for a request: the scope must
 * match, then the domain blacklist, then the domain whitelist, then any rule, each rule evaluated
 * with the experiment's Version.
 */
using Backyard.Data;

using TelnoVik.Talk.Experiments.Models.Rules;

namespace TelnoVik.Talk.Experiments.Models;

public class ExperimentInfo : IHasPrimaryKey<string>
{
    public string Id { get; private set; }

    public string Name { get; private set; }

    public int Version { get; private set; }

    public ExperimentRuleBase[]? Rules { get; private set; }

    public string? Data { get; private set; }

    public HashSet<string>? DomainBlacklist { get; private set; }

    public HashSet<string>? DomainWhitelist { get; private set; }
    
    public ExperimentScope? Scope { get; private set; }

    public bool IsEnabled(ExperimentOptions options)
    {
        // Nullable comparison: a null Scope matches only options with a null Scope, and Unknown is
        // refused even when the options ask for it.
        if (Scope is ExperimentScope.Unknown || Scope != options.Scope)
            return false;
        
        // The blacklist is checked first, so a domain listed in both lists is off.
        if (DomainBlacklist is not null && !string.IsNullOrEmpty(options.DomainAddress) && DomainBlacklist.Contains(options.DomainAddress))
            return false;

        if (DomainWhitelist is not null && !string.IsNullOrEmpty(options.DomainAddress) && DomainWhitelist.Contains(options.DomainAddress))
            return true;

        // Null or empty Rules leave the experiment off for everyone outside the whitelist.
        return Rules?.Any(rule => rule.IsEnabled(options, Version)) == true;
    }

    public static ExperimentInfo Create(
        string name,
        int version,
        ExperimentRuleBase[] rules,
        string? data = null,
        IEnumerable<string>? domainBlacklist = null,
        IEnumerable<string>? domainWhitelist = null,
        ExperimentScope? scope = null)
    {
        // Id stays unset here and is generated through the class map on insert.
        return new ExperimentInfo
        {
            Name = name,
            Rules = rules,
            Version = version,
            Data = data,
            DomainBlacklist = domainBlacklist?.ToHashSet(),
            DomainWhitelist = domainWhitelist?.ToHashSet(),
            Scope = scope,
        };
    }
}
