/*
 * Registers the MongoDB class map for Talk calendar settings. Its required discriminator comes
 * from CalendarIntegrationResolver, so every stored document carries it.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;

using TelnoVik.Talk.Platform.UserDomains.Configuration;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;

internal class TalkCalendarIntegrationSettingsMap : MongoClassMap<TalkCalendarIntegrationSettings>
{
    public TalkCalendarIntegrationSettingsMap()
    {
        SetDiscriminator(CalendarIntegrationResolver.ResolveTypeName<TalkCalendarIntegrationSettings>());
        SetDiscriminatorIsRequired(true);
    }
}
