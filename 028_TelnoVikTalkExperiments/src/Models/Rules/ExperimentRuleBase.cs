/*
 * Each stored rule decides from the request options and experiment version.
 */
namespace TelnoVik.Talk.Experiments.Models.Rules;

public abstract class ExperimentRuleBase
{
    public abstract bool IsEnabled(ExperimentOptions options, int version);
}
