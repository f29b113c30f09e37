/*
 * Options half of the calendar feature. It holds the enabled flag, editability, an optional
 * external-calendar loading timeout, the calendar integration settings, whether the Outlook plugin
 * creates rooms, and a Google deployment id. CalendarFeatureSettings copies all of these in Create
 * and returns them in CreateOptions.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;
using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class CalendarFeatureOptions : FeatureOptions, IFeatureOptions<CalendarFeatureOptions>
    {
        public CalendarFeatureOptions(bool enabled, bool isEditable, int? externalCalendarLoadingTimeoutSeconds, CalendarIntegrationSettings integrationSettings, bool outlookPluginCreateRooms, string googleDeploymentId)
            : base(enabled)
        {
            IsEditable = isEditable;
            ExternalCalendarLoadingTimeoutSeconds = externalCalendarLoadingTimeoutSeconds;
            IntegrationSettings = integrationSettings;
            OutlookPluginCreateRooms = outlookPluginCreateRooms;
            GoogleDeploymentId = googleDeploymentId;
        }

        public int? ExternalCalendarLoadingTimeoutSeconds { get; set; }

        public CalendarIntegrationSettings IntegrationSettings { get; set; }

        public bool IsEditable { get; set; }

        public bool OutlookPluginCreateRooms { get; set; }

        public string GoogleDeploymentId { get; set; }

        public static CalendarFeatureOptions CreateDefault()
        {
            // The default is enabled and editable, with no timeout (null), Talk calendar
            // integration, no room creation by the Outlook plugin and no Google deployment id.
            return new CalendarFeatureOptions(true, true, null, TalkCalendarIntegrationSettings.Create(), false, null);
        }
    }
}
