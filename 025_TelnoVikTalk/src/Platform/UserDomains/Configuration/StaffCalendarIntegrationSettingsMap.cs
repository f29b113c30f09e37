/*
 * Registers the Mongo class map for staff calendar settings, taking its discriminator from the
 * resolver and requiring the discriminator on every stored document.
 */
using Backyard.Data.MongoDb;

using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration
{
    internal class StaffCalendarIntegrationSettingsMap : MongoClassMap<StaffCalendarIntegrationSettings>
    {
        public StaffCalendarIntegrationSettingsMap()
        {
            SetDiscriminator(CalendarIntegrationResolver.ResolveTypeName<StaffCalendarIntegrationSettings>());
            SetDiscriminatorIsRequired(true);
        }
    }
}
