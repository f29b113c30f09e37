/*
 * Holds a quota and its period in minutes; null arguments to Create fall back to 50 per 1 minute.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class ApplicationRateLimitSettings
    {
        public int Quota { get; private set; }
        public int PeriodInMinutes { get; private set; }

        public static int DefaultPeriod = 1;
        public const int DefaultQuotas = 50;
        /// <summary>
        /// Static initializers run in textual order, so DefaultPeriod is already set when this
        /// runs.
        /// </summary>
        public static ApplicationRateLimitSettings Default = Create(DefaultQuotas, DefaultPeriod);

        public static ApplicationRateLimitSettings Create(int? quotas, int? period)
        {
            return new ApplicationRateLimitSettings
                {
                    Quota = quotas ?? DefaultQuotas,
                    PeriodInMinutes = period ?? DefaultPeriod,
                };
        }
    }
}
