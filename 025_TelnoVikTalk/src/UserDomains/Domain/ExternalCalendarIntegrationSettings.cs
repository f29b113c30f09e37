/*
 * Calendar integration settings subtype with no data of its own. Its SetIntegrationSettings
 * override ignores its argument, and the class exposes the constant MongoTypeName string.
 */
using TelnoVik.Talk.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class ExternalCalendarIntegrationSettings : CalendarIntegrationSettings
    {
        public const string MongoTypeName = "external_integration_settings";

        public ExternalCalendarIntegrationSettings()
        {
        }

        public override void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings)
        {
        }
    }
}
