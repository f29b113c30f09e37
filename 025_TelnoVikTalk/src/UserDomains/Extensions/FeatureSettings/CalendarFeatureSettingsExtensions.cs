/*
 * Helpers over calendar feature settings: a guard that rejects writes to a calendar that is not
 * editable, and a conversion of the optional external-calendar loading timeout from seconds to a
 * TimeSpan.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Extensions.FeatureSettings
{
    public static class CalendarFeatureSettingsExtensions
    {
        public static void ThrowIfNotEditable(this CalendarFeatureSettings feature)
        {
            // Null settings count as read-only, so the guard throws with Calendars.Readonly.
            if (feature == null || feature.IsEditable == false)
            {
                throw new ForbiddenAccessException(ErrorCode.Calendars.Readonly, "Календарь доступен только на чтение", LogLevel.Warning);
            }
        }

        public static TimeSpan? GetExternalCalendarLoadingTimeout(this CalendarFeatureSettings? calendarFeatureSettings)
        {
            if (calendarFeatureSettings?.ExternalCalendarLoadingTimeoutSeconds is null)
            {
                return null;
            }

            // For example, 30 seconds becomes 00:00:30; null settings or a null seconds value
            // yield null instead of a zero timeout.
            return TimeSpan.FromSeconds(calendarFeatureSettings.ExternalCalendarLoadingTimeoutSeconds.Value);
        }
    }
}
