/*
 * Task repository specialized to SipBridgeTask. It adds one creation method that takes labels, a
 * domain URL and bridge options and returns a SipBridgeTask.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges;

public interface ISipBridgeTasksRepository : IBroadcastingTaskRepository<Domain.SipBridgeTask>
{
    /// <summary>
    /// Создает sip gateway как запустить запись
    /// </summary>
    public Task<Domain.SipBridgeTask> CreateSipGatewayTask(
        IReadOnlyCollection<KeyValuePair<string, string>> labels, 
        string domainUrl,
        Domain.SipBridgeOptions options,
        CancellationToken token = default);

}
