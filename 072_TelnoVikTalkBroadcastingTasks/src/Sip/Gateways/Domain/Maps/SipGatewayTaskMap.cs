/*
 * Maps SipGatewayTask documents to the same broadcastingTasks collection used for SIP bridge
 * tasks.
 */
namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain.Maps;

public class SipGatewayTaskMap : global::Backyard.Data.MongoDb.MongoClassMap<global::TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain.SipGatewayTask>
{
    public SipGatewayTaskMap()
    {
        ToCollection("broadcastingTasks");
    }
}
