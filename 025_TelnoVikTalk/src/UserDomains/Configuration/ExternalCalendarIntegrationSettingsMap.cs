/*
 * Gives ExternalCalendarIntegrationSettings the discriminator listed for it in
 * CalendarIntegrationResolver and requires that discriminator in each stored document.
 */
using Backyard.Data.MongoDb;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Configuration;

internal class ExternalCalendarIntegrationSettingsMap : MongoClassMap<ExternalCalendarIntegrationSettings>
{
    public ExternalCalendarIntegrationSettingsMap()
    {
        SetDiscriminator(CalendarIntegrationResolver.ResolveTypeName<ExternalCalendarIntegrationSettings>());
        SetDiscriminatorIsRequired(true);
    }
}
