/*
 * Statistics update input: the CPU percent is limited to 0–100 and the task count to non-negative
 * values.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Api.Entities.Broadcasting
{
    public record TalkBroadcastingHostUpdateStatisticsParams([Required][Range(0, 100)] int CurrentCpuPercent, [Required][Range(0, int.MaxValue)] int ExecutionTasksCount);
}
