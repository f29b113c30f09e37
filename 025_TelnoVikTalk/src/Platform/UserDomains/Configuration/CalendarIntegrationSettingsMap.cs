/*
 * Requires a discriminator on stored calendar integration settings and registers the external and
 * Talk subclasses, so a read can build the concrete type a document names.
 */
using Backyard.Data.MongoDb;

using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration;

internal class CalendarIntegrationSettingsMap : MongoClassMap<CalendarIntegrationSettings>
{
    public CalendarIntegrationSettingsMap()
    {
        SetDiscriminatorIsRequired(true);
        AddKnownType(typeof(ExternalCalendarIntegrationSettings));
        AddKnownType(typeof(TalkCalendarIntegrationSettings));
    }
}
