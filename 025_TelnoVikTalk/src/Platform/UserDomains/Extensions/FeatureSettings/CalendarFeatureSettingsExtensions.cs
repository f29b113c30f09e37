/*
 * Guards and conversions for calendar feature settings; both members accept null settings.
 */
using System;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions.FeatureSettings;

public static class CalendarFeatureSettingsExtensions
{
    public static void ThrowIfNotEditable(this CalendarFeatureSettings? feature)
    {
        // The property pattern fails for null as well as for IsEditable false, so missing settings
        // count as read-only and raise Calendars.Readonly.
        if (feature is not { IsEditable: true })
            throw new ForbiddenAccessException(ErrorCodes.Calendars.Readonly, "Календарь доступен только на чтение", LogLevel.Warning);
    }

    /// <summary>
    /// Returns null when the settings or their seconds value are missing; for example, 90 seconds
    /// gives 00:01:30.
    /// </summary>
    public static TimeSpan? GetExternalCalendarLoadingTimeout(this CalendarFeatureSettings? calendarFeatureSettings) =>
        calendarFeatureSettings?.ExternalCalendarLoadingTimeoutSeconds.HasValue == true
            ? TimeSpan.FromSeconds(calendarFeatureSettings.ExternalCalendarLoadingTimeoutSeconds.Value)
            : null;
}
