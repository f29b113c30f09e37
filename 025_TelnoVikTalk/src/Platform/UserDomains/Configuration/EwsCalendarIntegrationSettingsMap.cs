/*
 * Maps EWS calendar settings with a required discriminator from CalendarIntegrationResolver. It
 * also registers a process-wide serializer that stores EwsVersion by name, not by number.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration
{
    internal class EwsCalendarIntegrationSettingsMap : MongoClassMap<EwsCalendarIntegrationSettings>
    {
        public EwsCalendarIntegrationSettingsMap()
        {
            SetDiscriminator(CalendarIntegrationResolver.ResolveTypeName<EwsCalendarIntegrationSettings>());
            SetDiscriminatorIsRequired(true);
            BsonSerializer.TryRegisterSerializer(new EnumSerializer<EwsVersion>(MongoDB.Bson.BsonType.String));
        }
    }
}
