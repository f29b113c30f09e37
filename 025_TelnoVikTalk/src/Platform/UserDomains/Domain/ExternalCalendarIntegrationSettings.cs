/*
 * Calendar integration settings for external calendars. They declare no fields of their own, and
 * SetIntegrationSettings ignores whatever it is given.
 */
using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class ExternalCalendarIntegrationSettings : CalendarIntegrationSettings
{
    public ExternalCalendarIntegrationSettings()
    {
    }

    public override void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings)
    {
    }

    public const string MongoTypeName = "external_integration_settings";
}
