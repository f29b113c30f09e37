/*
 * Configures how DomainStatistics documents are stored in MongoDB: which collection holds them and
 * how their string Id is produced and serialized.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

namespace TelnoVik.Talk.Platform.UserDomains.StoredStatistics.Configuration
{
    internal class DomainStatisticsMap : MongoClassMap<Domain.DomainStatistics>
    {
        public DomainStatisticsMap()
        {
            ToCollection("domainStatistics");
            // Id stays a string in C# but is written as a BSON ObjectId, and a new one is
            // generated when an entity without an Id is inserted.
            MapIdMember(x => x.Id).SetIdGenerator(StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        }
    }
}
