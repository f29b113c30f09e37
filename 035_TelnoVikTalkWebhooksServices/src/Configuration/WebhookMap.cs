/*
 * Maps Webhook onto the "webhooks" collection, where the string Id is stored as a generated
 * ObjectId and both DomainId and Url must be present.
 */
using Backyard.Data.MongoDb;

using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;

using TelnoVik.Talk.Webhooks.Models;

namespace TelnoVik.Talk.Webhooks.Configuration;

internal class WebhookMap : MongoClassMap<Webhook>
{
    public WebhookMap()
    {
        ToCollection("webhooks");
        MapIdMember(x => x.Id).SetIdGenerator(StringObjectIdGenerator.Instance).SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        MapProperty(x => x.DomainId).SetIsRequired(true);
        MapProperty(x => x.Url).SetIsRequired(true);
    }
}
