/*
 * Tracks task ids per host name with an optional TTL and reports each host's task count and summed
 * remaining TTL.
 */
using System;

namespace TelnoVik.Talk.Broadcasting.Tasks.Services;

public interface ISendBroadcastingTaskHistory
{
    Task AddBroadcastingTask(string hostName, string taskId, TimeSpan ttl = default);
    Task RemoveBroadcastingTask(string hostName, string taskId);
    Task<int> GetBroadcastingTasksCount(string hostName);
    Task<double> GetSummaryRemainingTtl(string hostName);
}
