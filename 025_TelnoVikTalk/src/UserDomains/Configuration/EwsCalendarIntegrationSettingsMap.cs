/*
 * Configures storage of EwsCalendarIntegrationSettings. Its discriminator comes from
 * CalendarIntegrationResolver and is always written, and EwsVersion values are stored as strings.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.UserDomains.Configuration;

internal class EwsCalendarIntegrationSettingsMap : MongoClassMap<EwsCalendarIntegrationSettings>
{
    public EwsCalendarIntegrationSettingsMap()
    {
        SetDiscriminator(CalendarIntegrationResolver.ResolveTypeName<EwsCalendarIntegrationSettings>());
        SetDiscriminatorIsRequired(true);
        // This registration is process-wide and covers every EwsVersion value.
        BsonSerializer.RegisterSerializer(new EnumSerializer<EwsVersion>(MongoDB.Bson.BsonType.String));
    }
}
