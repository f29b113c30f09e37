/*
 * Configures how CalDavIntegrationSettings is stored in MongoDB. Its discriminator is taken from
 * CalendarIntegrationResolver and must always be written, and CalDavServerType values are stored
 * as strings.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.UserDomains.Configuration;

internal class CalDavIntegrationSettingsMap : MongoClassMap<CalDavIntegrationSettings>
{
    public CalDavIntegrationSettingsMap()
    {
        SetDiscriminator(CalendarIntegrationResolver.ResolveTypeName<CalDavIntegrationSettings>());
        SetDiscriminatorIsRequired(true);
        // The registration is global, so every CalDavServerType value in the process is written by
        // name, not only those inside this class.
        BsonSerializer.RegisterSerializer(new EnumSerializer<CalDavServerType>(MongoDB.Bson.BsonType.String));
    }
}
