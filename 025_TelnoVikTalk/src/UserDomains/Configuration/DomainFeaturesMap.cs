/*
 * Configures MongoDB serialization of DomainFeatures. Each feature member is stored under a fixed
 * camelCase element name, and instances are created through the parameterless constructor.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Configuration;

internal class DomainFeaturesMap : MongoClassMap<DomainFeatures>
{
    public DomainFeaturesMap()
    {
        // These names are the keys that are read and written in stored documents, so renaming one
        // changes which element maps to the member.
        MapMember(x => x.ServiceMenu).SetElementName("serviceMenu");
        MapMember(x => x.Calendars).SetElementName("calendars");
        MapMember(x => x.Kiosk).SetElementName("kiosk");
        MapMember(x => x.Sip).SetElementName("sip");
        MapMember(x => x.Recording).SetElementName("recording");
        MapMember(x => x.Conferencing).SetElementName("conferencing");
        MapMember(x => x.Routing).SetElementName("routing");
        MapMember(x => x.Transcribing).SetElementName("transcribing");
        MapMember(x => x.Stream).SetElementName("stream");
        // Registered globally, so MobileNumberFormat is written as its enum name wherever it is
        // serialized, not only inside DomainFeatures.
        BsonSerializer.RegisterSerializer(new EnumSerializer<MobileNumberFormat>(BsonType.String));
        // The driver builds each object with new DomainFeatures() and then fills in the mapped
        // members.
        MapCreator(x => new DomainFeatures());
    }
}
