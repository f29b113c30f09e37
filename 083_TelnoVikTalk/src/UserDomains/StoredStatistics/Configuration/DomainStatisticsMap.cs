/*
 * Maps DomainStatistics to the "domainStatistics" MongoDB collection, with its string Id stored as
 * a BSON ObjectId.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;
using TelnoVik.Talk.UserDomains.StoredStatistics.Domain;

namespace TelnoVik.Talk.UserDomains.StoredStatistics.Configuration;

internal class DomainStatisticsMap : MongoClassMap<DomainStatistics>
{
    public DomainStatisticsMap()
    {
        ToCollection("domainStatistics");
        // On insert, StringObjectIdGenerator gives a null or empty Id a new ObjectId string.
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
    }
}
