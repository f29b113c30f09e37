/*
 * Holds a domain's calendar feature: flags, editability, whether external calendars are allowed
 * with a count limit and loading timeout, and the integration settings that select the backend.
 * The default is unavailable, disabled and without integration. Modify and the setters change
 * these values in place. The extension methods read the runtime subtype of the integration
 * settings to give a CalendarType, to tell whether that backend supports recurring events, and to
 * give the type's name as text.
 */
using TelnoVik.Talk.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.UserDomains.Domain;

public class CalendarFeatureSettings : FeatureSettings
{
    public CalendarFeatureSettings()
    {
    }

    internal CalendarFeatureSettings(bool available, bool enabled, CalendarIntegrationSettings integrationSettings, bool isEditable = false, bool enableExternalCalendars = true)
        : base(available, enabled)
    {
        IntegrationSettings = integrationSettings;
        IsEditable = isEditable;
        EnableExternalCalendars = enableExternalCalendars;
    }

    public int? MaxAdditionalCalendarServices { get; set; }
    public bool IsEditable { get; set; }
    public bool EnableExternalCalendars { get; set; }
    public int? ExternalCalendarLoadingTimeoutSeconds { get; set; }
    public CalendarIntegrationSettings? IntegrationSettings { get; private set; }

    /// <summary>
    /// isEditable is passed as false, and enableExternalCalendars keeps its true default even
    /// though the feature is off.
    /// </summary>
    public static CalendarFeatureSettings CreateDefault()
        => new(false, false, null, false);

    public static CalendarFeatureSettings Create(bool available, bool enabled, CalendarIntegrationSettings? integrationSettings, bool isEditable = false, bool enableExternalCalendars = true)
        => new(available, enabled, integrationSettings, isEditable, enableExternalCalendars);

    /// <summary>
    /// A null settings argument leaves the current integration in place, so Modify(false) only
    /// clears Enabled.
    /// </summary>
    public void Modify(bool enabled, CalendarIntegrationSettings? settings = null)
    {
        if (settings != null)
            IntegrationSettings = settings;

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
}

public static class CalendarIntegrationIdentifier
{
    public static CalendarType ParseCalendarIntegrationType(this CalendarIntegrationSettings integrationSettings)
    {
        // Matching is by runtime type. If one of these types derives from another, the first
        // matching arm wins. Unlisted subtypes and null fall through to CalendarType's default
        // value.
        return integrationSettings switch
               {
                   StaffCalendarIntegrationSettings => CalendarType.Staff,
                   ExternalCalendarIntegrationSettings => CalendarType.External,
                   TalkCalendarIntegrationSettings => CalendarType.Talk,
                   EwsCalendarIntegrationSettings => CalendarType.Ews,
                   CalDavIntegrationSettings => CalendarType.CalDav,
                   _ => default,
               };
    }

    public static bool SupportsRecurrenceEvents(this CalendarIntegrationSettings integrationSettings)
    {
        // Only EWS and Talk integrations report recurrence support; every other subtype, and null,
        // gives false.
        return integrationSettings switch
               {
                   EwsCalendarIntegrationSettings => true,
                   TalkCalendarIntegrationSettings => true,
                   _ => false,
               };
    }

    public static string? GetCalendarType(this CalendarIntegrationSettings integrationSettings)
    {
        // Returns the enum member's name. An unmatched type gives the name of CalendarType's zero
        // value, or "0" if no member has that value.
        return integrationSettings.ParseCalendarIntegrationType().ToString();
    }
}
