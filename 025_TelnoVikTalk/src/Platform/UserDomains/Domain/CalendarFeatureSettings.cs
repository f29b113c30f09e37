/*
 * Calendar feature settings that combine a tariff limit (availability, external calendars, service
 * and custom-VCS limits) with calendar options (enabled flag, editability, integration settings
 * and client options). Extension methods below classify integration settings by their runtime
 * type. Create(limit, options) spreads both onto properties, and CreateLimit and CreateOptions
 * rebuild them. Modify and the setters change single values in place.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;
using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.Calendars, ProductType.Vcs)]
    public class CalendarFeatureSettings : FeatureSettings, IFeatureSettings<CalendarFeatureSettings, CalendarsFeatureLimit, CalendarFeatureOptions>
    {
        /// <summary>
        /// Leaves IntegrationSettings null and EnableExternalCalendars false, whereas the JSON
        /// constructor defaults enableExternalCalendars to true.
        /// </summary>
        public CalendarFeatureSettings()
        {
        }

        [JsonConstructor]
        internal CalendarFeatureSettings(bool available, bool enabled, CalendarIntegrationSettings integrationSettings, bool isEditable = false, bool enableExternalCalendars = true)
            : base(available, enabled)
        {
            IntegrationSettings = integrationSettings;
            IsEditable = isEditable;
            EnableExternalCalendars = enableExternalCalendars;
        }

        public int? MaxAdditionalCalendarServices { get; set; }

        /// <summary>
        /// Starts at 20 unless Create overwrites it with the limit's value.
        /// </summary>
        public NumberLimit MaxCustomExternalVcsCount { get; set; } = NumberLimit.Limited(20);

        public bool IsEditable { get; set; }

        public bool EnableExternalCalendars { get; set; }

        public int? ExternalCalendarLoadingTimeoutSeconds { get; set; }

        public CalendarIntegrationSettings IntegrationSettings { get; private set; }

        public bool OutlookPluginCreateRooms { get; set; }

        public bool DetectCustomExternalVcs { get; set; }

        public string GoogleDeploymentId { get; set; }

        public static CalendarFeatureSettings CreateDefault()
        {
            // The default is unavailable and disabled with null integration settings. On such an
            // instance ParseCalendarIntegrationType gives 0 and SupportsRecurrenceEvents gives
            // false.
            return new CalendarFeatureSettings(false, false, null!, false, true);
        }

        public static CalendarFeatureSettings Create(bool available, bool enabled, CalendarIntegrationSettings integrationSettings, bool isEditable = false, bool enableExternalCalendars = true)
        {
            return new CalendarFeatureSettings(available, enabled, integrationSettings, isEditable, enableExternalCalendars);
        }

        public void Modify(bool enabled, CalendarIntegrationSettings settings = null)
        {
            // A null settings argument keeps the current integration, while Enabled is updated on
            // every call.
            if (settings != null)
            {
                IntegrationSettings = settings;
            }

            Enabled = enabled;
        }

        public void SetMaxAdditionalCalendarServices(int? maxAdditionalCalendarServices)
        {
            MaxAdditionalCalendarServices = maxAdditionalCalendarServices;
        }

        public void SetEnableExternalCalendars(bool enableExternalCalendars)
        {
            EnableExternalCalendars = enableExternalCalendars;
        }

        public void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings)
        {
            IntegrationSettings = integrationSettings;
        }

        public static CalendarFeatureSettings Create(CalendarsFeatureLimit limit, CalendarFeatureOptions options)
        {
            // A MaxAdditionalCalendarServices limit of 0 becomes null. For example, a limit of 3
            // is stored as 3 and CreateLimit turns it back into FromNumber(3). Editability,
            // integration and client settings come from the options; external-calendar and
            // custom-VCS values come from the limit.
            return new CalendarFeatureSettings(limit.Available, options.Enabled, options.IntegrationSettings, options.IsEditable, limit.EnableExternalCalendars)
            {
                MaxAdditionalCalendarServices = limit.MaxAdditionalCalendarServices.Limit != 0 ? limit.MaxAdditionalCalendarServices.Limit : null,
                ExternalCalendarLoadingTimeoutSeconds = options.ExternalCalendarLoadingTimeoutSeconds,
                OutlookPluginCreateRooms = options.OutlookPluginCreateRooms,
                DetectCustomExternalVcs = limit.DetectCustomExternalVcs,
                MaxCustomExternalVcsCount = limit.MaxCustomExternalVcsCount,
                GoogleDeploymentId = options.GoogleDeploymentId,
            };
        }

        public CalendarFeatureOptions CreateOptions()
        {
            return new CalendarFeatureOptions(Enabled, IsEditable, ExternalCalendarLoadingTimeoutSeconds, IntegrationSettings, OutlookPluginCreateRooms, GoogleDeploymentId);
        }

        public CalendarsFeatureLimit CreateLimit()
        {
            // The ?? 0 undoes the mapping in Create, so a stored null and a source limit of 0 both
            // come back as FromNumber(0).
            return new CalendarsFeatureLimit(Available, EnableExternalCalendars, NumberLimit.FromNumber(MaxAdditionalCalendarServices ?? 0), DetectCustomExternalVcs, MaxCustomExternalVcsCount);
        }
    }

    public static class CalendarIntegrationIdentifier
    {
        public static CalendarType ParseCalendarIntegrationType(this CalendarIntegrationSettings integrationSettings)
        {
            // Type patterns do not match null, so a null argument reaches the discard and yields
            // 0, as does any subclass not listed here.
            return integrationSettings switch
            {
                ExternalCalendarIntegrationSettings => CalendarType.External,
                TalkCalendarIntegrationSettings => CalendarType.Talk,
                EwsCalendarIntegrationSettings => CalendarType.Ews,
                CalDavIntegrationSettings => CalendarType.CalDav,
                _ => 0
            };
        }

        public static bool SupportsRecurrenceEvents(this CalendarIntegrationSettings integrationSettings)
        {
            // Only the Ews and Talk integrations report recurrence support. External, CalDav, any
            // other type and null all give false.
            return integrationSettings switch
            {
                EwsCalendarIntegrationSettings => true,
                TalkCalendarIntegrationSettings => true,
                _ => false,
            };
        }

        public static string GetCalendarType(this CalendarIntegrationSettings integrationSettings)
        {
            // Goes through ParseCalendarIntegrationType, so the text is the CalendarType member
            // name. When the value is 0 and no member has that value, the text is the number.
            return integrationSettings.ParseCalendarIntegrationType().ToString();
        }
    }
}
