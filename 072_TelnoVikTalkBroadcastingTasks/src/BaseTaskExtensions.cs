/*
 * Tags a task as Sip when any label has key "sip", otherwise as Recording, including when Labels
 * is null.
 */
using System.Linq;

using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.TelemetryMetrics.Constants;

namespace TelnoVik.Talk.Broadcasting.Tasks;

public static class BaseTaskExtensions
{
    public static BroadcastingTasksMetricsTags.TaskTypes GetTaskTypeTag(this BaseTask source)
    {
        return source.Labels?.Any(i => i.Key == "sip") == true ? BroadcastingTasksMetricsTags.TaskTypes.Sip : BroadcastingTasksMetricsTags.TaskTypes.Recording;
    }
}
