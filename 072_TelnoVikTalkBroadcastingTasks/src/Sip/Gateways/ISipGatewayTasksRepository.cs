/*
 * Task repository specialized to SipGatewayTask. It adds CreateSipGatewayTask, which takes labels,
 * a domain URL and gateway options and yields a SipGatewayTask.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways;

public interface ISipGatewayTasksRepository : IBroadcastingTaskRepository<Domain.SipGatewayTask>
{
    /// <summary>
    /// Создает sip gateway как запустить запись
    /// </summary>
    public Task<Domain.SipGatewayTask> CreateSipGatewayTask(
        IReadOnlyCollection<KeyValuePair<string, string>> labels, 
        string domainUrl,
        Domain.SipGatewayOptions options,
        CancellationToken token = default);
}
