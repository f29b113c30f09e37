/*
 * Sets up CalendarIntegrationSettings as a polymorphic MongoDB base. The discriminator is always
 * written, and the staff, external and talk subclasses are registered as known types.
 */
using Backyard.Data.MongoDb;
using TelnoVik.Talk.UserDomains.Configuration.Calendar;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Configuration;

internal class CalendarIntegrationSettingsMap : MongoClassMap<CalendarIntegrationSettings>
{
    public CalendarIntegrationSettingsMap()
    {
        SetDiscriminatorIsRequired(true);
        AddKnownType(typeof(StaffCalendarIntegrationSettings));
        AddKnownType(typeof(ExternalCalendarIntegrationSettings));
        AddKnownType(typeof(TalkCalendarIntegrationSettings));
    }
}
