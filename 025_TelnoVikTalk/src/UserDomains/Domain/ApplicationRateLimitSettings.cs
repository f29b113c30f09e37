/*
 * Sets a request quota per period in minutes. Create fills each null argument from the defaults,
 * so Create(null, 5) gives 50 per 5 minutes.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class ApplicationRateLimitSettings
{
    public const int DefaultQuotas = 50;

    public static int DefaultPeriod = 1; // minutes

    /// <summary>
    /// Static initializers run in textual order, so DefaultPeriod is already 1 when this is built.
    /// </summary>
    public static ApplicationRateLimitSettings Default = Create(DefaultQuotas, DefaultPeriod);

    public int Quota { get; private set; }

    public int PeriodInMinutes { get; private set; }

    public static ApplicationRateLimitSettings Create(int? quotas, int? period)
        => new()
           {
               Quota = quotas ?? DefaultQuotas,
               PeriodInMinutes = period ?? DefaultPeriod,
           };
}
