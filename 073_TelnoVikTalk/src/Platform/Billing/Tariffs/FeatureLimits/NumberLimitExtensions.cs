/*
 * Picks the larger of two NumberLimit values. Unlimited on either side wins; otherwise the higher
 * Limit wins, and ties return b.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public static class NumberLimitExtensions
{
    public static NumberLimit Max(this NumberLimit a, NumberLimit b)
    {
        if (a.IsUnlimited || b.IsUnlimited) return NumberLimit.Unlimited;

        return a.Limit <= b.Limit
                   ? b
                   : a;
    }
}
