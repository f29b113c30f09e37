/*
 * Calendar limits of a tariff: availability, whether external calendars are enabled with a cap on
 * additional calendar services, and whether custom external VCS detection is on with a cap on how
 * many such systems are allowed.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class CalendarsFeatureLimit : FeatureLimit, IFeatureLimit<CalendarsFeatureLimit>
{
    public CalendarsFeatureLimit()
    {
    }

    public CalendarsFeatureLimit(bool available) : base(available)
    {
    }

    public CalendarsFeatureLimit(
        bool available,
        bool enableExternalCalendars,
        NumberLimit maxAdditionalCalendarServices,
        bool detectCustomExternalVcs,
        NumberLimit maxCustomExternalVcsCount) : base(available)
    {
        EnableExternalCalendars = enableExternalCalendars;
        MaxAdditionalCalendarServices = maxAdditionalCalendarServices;
        DetectCustomExternalVcs = detectCustomExternalVcs;
        MaxCustomExternalVcsCount = maxCustomExternalVcsCount;
    }

    public NumberLimit MaxAdditionalCalendarServices { get; set; }

    /// <summary>
    /// Starts as a limit of 20; the full constructor always replaces it with its argument.
    /// </summary>
    public NumberLimit MaxCustomExternalVcsCount { get; set; } = NumberLimit.Limited(20);

    public bool EnableExternalCalendars { get; set; }

    public bool DetectCustomExternalVcs { get; set; }

    /// <summary>
    /// The default keeps the cap of 20 above but leaves MaxAdditionalCalendarServices at its type's
    /// default.
    /// </summary>
    public static CalendarsFeatureLimit CreateDefault()
    {
        return new CalendarsFeatureLimit(available: true);
    }
}
