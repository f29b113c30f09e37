/*
 * Rolls an experiment out by percentage of domain addresses, so all users of one domain share a
 * result; Whitelist here holds domain addresses.
 */
namespace TelnoVik.Talk.Experiments.Models.Rules;

public class DomainPercentageExperimentRule : PercentageExperimentRule
{
    public override bool IsEnabled(ExperimentOptions options, int version)
    {
        return IsEnabled(options.DomainAddress, version);
    }

    public static DomainPercentageExperimentRule Create(int percentage)
    {
        return new DomainPercentageExperimentRule
        {
            Percentage = percentage,
        };
    }
}
