/*
 * Maps external calendar settings with a discriminator from CalendarIntegrationResolver. The
 * discriminator is marked required, so every stored document carries it.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration
{
    internal class ExternalCalendarIntegrationSettingsMap : MongoClassMap<ExternalCalendarIntegrationSettings>
    {
        public ExternalCalendarIntegrationSettingsMap()
        {
            SetDiscriminator(CalendarIntegrationResolver.ResolveTypeName<ExternalCalendarIntegrationSettings>());
            SetDiscriminatorIsRequired(true);
        }
    }
}
