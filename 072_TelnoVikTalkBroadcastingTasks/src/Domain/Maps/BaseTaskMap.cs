/*
 * Maps BaseTask and its four subtypes to the broadcastingTasks MongoDB collection. The constructor
 * sets BaseTask as the root of a polymorphic hierarchy with a required discriminator. Because of
 * this, a document of any known subtype is read back as its concrete record type rather than as
 * the base.
 */
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.IdGenerators;
using MongoDB.Bson.Serialization.Serializers;
using Backyard.Data.MongoDb;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;

namespace TelnoVik.Talk.Broadcasting.Tasks.Domain.Maps;

public class BaseTaskMap : MongoClassMap<BaseTask>
{
    public BaseTaskMap()
    {
        ToCollection("broadcastingTasks");

        BsonSerializer.TryRegisterSerializer(new EnumSerializer<BroadcastingTaskState>());

        SetIsRootClass(true);
        SetDiscriminatorIsRequired(true);
        
        AddKnownType(typeof(RecordingTask));
        AddKnownType(typeof(SipBridgeTask));
        AddKnownType(typeof(SipGatewayTask));
        AddKnownType(typeof(RelayTask));
        
        // The id is a string in C# but is stored as an ObjectId, and StringObjectIdGenerator fills
        // an empty Id on insert.
        MapIdMember(x => x.Id)
            .SetIdGenerator(StringObjectIdGenerator.Instance)
            .SetSerializer(new StringSerializer(MongoDB.Bson.BsonType.ObjectId));
        
        MapProperty(x => x.CreatedAt).SetIsRequired(true);
        
        MapProperty(x => x.LastActivityDate).SetIsRequired(true);
        
        MapProperty(x => x.State).SetIsRequired(true);

        MapProperty(x => x.SessionToken).SetIsRequired(true);

        // Labels and RetriesCount are written even when they hold defaults, so an empty label list
        // or a zero retry count still appears in the document.
        MapProperty(x => x.Labels).SetIgnoreIfDefault(false);

        MapProperty(x => x.RetriesCount)
            .SetIgnoreIfDefault(false)
            .SetIsRequired(true);
    }
}
