/*
 * Maps SipBridgeTask documents to the shared broadcastingTasks MongoDB collection.
 */
namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.Maps;

public class SipBridgeTaskMap : global::Backyard.Data.MongoDb.MongoClassMap<global::TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.SipBridgeTask>
{
    public SipBridgeTaskMap()
    {
        ToCollection("broadcastingTasks");
    }
}
