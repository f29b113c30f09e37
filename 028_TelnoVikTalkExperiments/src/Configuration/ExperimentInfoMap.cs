/*
 * Maps ExperimentInfo to the "experiments" MongoDB collection: the string Id is stored as an
 * ObjectId and generated on insert when empty, Name must be present in every document, and the
 * nullable Scope is written as its enum name through ExperimentScopeSerializer.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Experiments.Models;

namespace TelnoVik.Talk.Experiments.Configuration;

internal class ExperimentInfoMap : MongoClassMap<ExperimentInfo>
{
    public ExperimentInfoMap()
    {
        this.ToCollection("experiments");

        MapIdMember(x => x.Id).SetIdGenerator(StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(BsonType.ObjectId));
        MapProperty(x => x.Name).SetIsRequired(true);
        MapProperty(x => x.Scope).SetSerializer(new NullableSerializer<ExperimentScope>(new ExperimentScopeSerializer()));
    }
}
