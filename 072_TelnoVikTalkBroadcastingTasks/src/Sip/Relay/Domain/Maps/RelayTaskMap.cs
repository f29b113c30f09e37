/*
 * Stores RelayTask documents in the broadcastingTasks collection.
 */
using Backyard.Data.MongoDb;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain.Maps;

internal class RelayTaskMap : MongoClassMap<RelayTask>
{
    public RelayTaskMap()
        => ToCollection("broadcastingTasks");
}
