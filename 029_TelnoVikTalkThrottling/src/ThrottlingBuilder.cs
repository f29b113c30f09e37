/*
 * Builds ThrottlingDefinition objects as string property bags: Create sets the key, and the two
 * extension methods turn on a rate-limit or parallel-quota check and store its limits, returning
 * the same definition for chaining. Values are stored with ToString, so true becomes "True" and a
 * one-minute period becomes "00:01:00". Calling a method again overwrites its earlier values.
 */
using System;
using TelnoVik.Talk.Throttling.Domain;

namespace TelnoVik.Talk.Throttling
{
    public static class ThrottlingBuilder
    {
        public static ThrottlingDefinition Create(string key)
        {
            var throttlingDefinition = ThrottlingDefinition.Create();
            throttlingDefinition.Properties[ThrottlingProperties.Key] = key;
            return throttlingDefinition;
        }

        public static ThrottlingDefinition AddRateLimit(this ThrottlingDefinition throttlingDefinition,
                                                        int allowedRequestsAmount,
                                                        TimeSpan period)
        {
            throttlingDefinition.Properties[ThrottlingProperties.CheckRateLimit] = true.ToString();
            throttlingDefinition.Properties[ThrottlingProperties.AllowedRequestsAmount] = allowedRequestsAmount.ToString();
            throttlingDefinition.Properties[ThrottlingProperties.Period] = period.ToString();
            return throttlingDefinition;
        }

        public static ThrottlingDefinition AddParallelQuota(
            this ThrottlingDefinition throttlingDefinition,
            int allowParallelRequestQuota
        )
        {
            throttlingDefinition.Properties[ThrottlingProperties.CheckParallelRequest] = true.ToString();
            throttlingDefinition.Properties[ThrottlingProperties.AllowParallelRequestAmount] = allowParallelRequestQuota.ToString();
            return throttlingDefinition;
        }
    }
}
