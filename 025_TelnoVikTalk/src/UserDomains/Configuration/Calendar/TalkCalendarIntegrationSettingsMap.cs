/*
 * MongoDB class map that stores TalkCalendarIntegrationSettings under a discriminator name and
 * writes that discriminator into every document.
 */
using Backyard.Data.MongoDb;

namespace TelnoVik.Talk.UserDomains.Configuration.Calendar
{
    internal class TalkCalendarIntegrationSettingsMap : MongoClassMap<TalkCalendarIntegrationSettings>
    {
        public TalkCalendarIntegrationSettingsMap()
        {
            // The name comes from CalendarIntegrationResolver, so readers and writers use the same
            // type name.
            SetDiscriminator(CalendarIntegrationResolver.ResolveTypeName<TalkCalendarIntegrationSettings>());
            SetDiscriminatorIsRequired(true);
        }
    }
}
