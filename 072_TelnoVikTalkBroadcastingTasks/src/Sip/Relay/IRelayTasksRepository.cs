/*
 * Task repository specialized to RelayTask. It adds CreateRelayTask, which takes labels, a domain
 * URL and relay options and yields a RelayTask.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay;

public interface IRelayTasksRepository : IBroadcastingTaskRepository<Domain.RelayTask>
{
    /// <summary>
    /// Создает sip gateway как запустить запись
    /// </summary>
    public Task<Domain.RelayTask> CreateRelayTask(
        IReadOnlyCollection<KeyValuePair<string, string>> labels, 
        string domainUrl,
        Domain.RelayOptions options,
        CancellationToken token = default);
}
