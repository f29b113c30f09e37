/*
 * Gives StaffCalendarIntegrationSettings the discriminator listed for it in
 * CalendarIntegrationResolver and requires that discriminator in each stored document.
 */
using Backyard.Data.MongoDb;
using TelnoVik.Talk.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.UserDomains.Configuration;

internal class StaffCalendarIntegrationSettingsMap : MongoClassMap<StaffCalendarIntegrationSettings>
{
    public StaffCalendarIntegrationSettingsMap()
    {
        SetDiscriminator(CalendarIntegrationResolver.ResolveTypeName<StaffCalendarIntegrationSettings>());
        SetDiscriminatorIsRequired(true);
    }
}
