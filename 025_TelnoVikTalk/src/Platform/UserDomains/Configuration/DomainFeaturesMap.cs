/*
 * Maps DomainFeatures for MongoDB. It gives each feature member a camelCase element name. It
 * stores MobileNumberFormat as a string. Its creator builds instances with the parameterless
 * constructor.
 */
using System.Linq.Expressions;

using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Configuration
{
    internal class DomainFeaturesMap : MongoClassMap<DomainFeatures>
    {
        public DomainFeaturesMap()
        {
            MapMember(x => x.ServiceMenu).SetElementName("serviceMenu");
            MapMember(x => x.Calendars).SetElementName("calendars");
            MapMember(x => x.Kiosk).SetElementName("kiosk");
            MapMember(x => x.Sip).SetElementName("sip");
            MapMember(x => x.Recording).SetElementName("recording");
            MapMember(x => x.Conferencing).SetElementName("conferencing");
            MapMember(x => x.Routing).SetElementName("routing");
            MapMember(x => x.Transcribing).SetElementName("transcribing");
            MapMember(x => x.Stream).SetElementName("stream");
            // This registration is process-wide and is skipped if a serializer for the type
            // already exists. Enum values are written by name, so renaming a member changes how
            // stored values read.
            BsonSerializer.TryRegisterSerializer(new EnumSerializer<MobileNumberFormat>(MongoDB.Bson.BsonType.String));

            // The lambda body is new DomainFeatures() with no arguments, so the creator takes no
            // values from the document; the mapped members are assigned afterwards.
            ParameterExpression param = Expression.Parameter(typeof(DomainFeatures), "x");
            MapCreator(
                Expression.Lambda<Func<DomainFeatures, DomainFeatures>>(
                    Expression.New(typeof(DomainFeatures)),
                    param));
        }
    }
}
