/*
 * Maps RecordingTask into the "broadcastingTasks" Mongo collection and makes RecorderId a required
 * field.
 */
using Backyard.Data.MongoDb;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain.Maps
{
    public class RecordingTaskMap : MongoClassMap<RecordingTask>
    {
        public RecordingTaskMap()
        {
            ToCollection("broadcastingTasks");
            MapProperty(x => x.RecorderId)
               .SetIsRequired(true);
        }
    }
}
