/*
 * Shared bucket check behind the user, domain and custom property percentage rules.
 */
using TelnoVik.Talk.Experiments.Helpers;

namespace TelnoVik.Talk.Experiments.Models.Rules;

public abstract class PercentageExperimentRule : ExperimentRuleBase
{
    public int Percentage { get; protected set; }

    public HashSet<string>? Whitelist { get; protected set; }

    protected bool IsEnabled(string? str, int version)
    {
        if (str != null)
        {
            // The whitelist wins even over a 0% rollout.
            if (Whitelist?.Contains(str) == true)
                return true;
        }

        // With Percentage 30, buckets 0 to 29 pass, about 30% of values; null or empty values
        // fail, negatives fail everything, and values above 100 pass every non-empty string.
        // Changing Version reshuffles the buckets.
        return Percentage switch
               {
                   // выключен на 0%
                   0 => false,
                   // включен на 100%
                   100 => true,
                   // не пустая строка и доля от 1 до 99
                   _ => !string.IsNullOrEmpty(str)
                        && ExperimentHelpers.CalculatePercent(str, version) < Percentage
               };
    }
}
