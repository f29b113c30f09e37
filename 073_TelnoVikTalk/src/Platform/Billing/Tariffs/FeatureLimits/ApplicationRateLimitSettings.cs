/*
 * Application rate-limit settings, a quota per period in minutes, built only through Create.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class ApplicationRateLimitSettings
{
    public const int DefaultQuotas = 50;
    public const int DefaultPeriod = 1;

    public static readonly ApplicationRateLimitSettings Default = Create(DefaultQuotas, DefaultPeriod);

    public int Quota { get; private set; }

    public int PeriodInMinutes { get; private set; }

    /// <summary>
    /// Only null falls back to a default; zero or negative values pass through unchanged, so
    /// Create(null, 5) gives Quota 50 and PeriodInMinutes 5.
    /// </summary>
    public static ApplicationRateLimitSettings Create(int? quotas, int? period)
    {
        return new ApplicationRateLimitSettings
        {
            Quota = quotas ?? DefaultQuotas,
            PeriodInMinutes = period ?? DefaultPeriod
        };
    }
}
