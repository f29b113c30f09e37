/*
 * Sets up how CalDavIntegrationSettings is stored in MongoDB. Each document must carry the
 * discriminator taken from the resolver's table, and CalDavServerType values are stored as text.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration;

internal class CalDavIntegrationSettingsMap : MongoClassMap<CalDavIntegrationSettings>
{
    public CalDavIntegrationSettingsMap()
    {
        SetDiscriminator(CalendarIntegrationResolver.ResolveTypeName<CalDavIntegrationSettings>());
        SetDiscriminatorIsRequired(true);

        // This goes into the global serializer registry, so it also affects CalDavServerType
        // values outside this class.
        BsonSerializer.TryRegisterSerializer<CalDavServerType>(new EnumSerializer<CalDavServerType>(BsonType.String)); // serialize as string
    }
}
