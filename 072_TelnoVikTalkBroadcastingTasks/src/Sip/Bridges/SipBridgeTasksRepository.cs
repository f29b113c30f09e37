/*
 * Stores SIP bridge tasks and adds task creation to the generic broadcasting task repository.
 * CreateSipGatewayTask builds a SipBridgeTask from labels and options and sets its DomainUrl. It
 * then adds the task through the base ExtendedRepository and logs the task id at debug level.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges;

public class SipBridgeTasksRepository(IExtendedRepository<global::TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.SipBridgeTask> repository, ILogger<SipBridgeTasksRepository> logger)
    : BroadcastingTaskRepository<global::TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.SipBridgeTask>(repository, logger), ISipBridgeTasksRepository
{
    public async Task<global::TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.SipBridgeTask> CreateSipGatewayTask(IReadOnlyCollection<KeyValuePair<string, string>> labels, string domainUrl, global::TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.SipBridgeOptions options, CancellationToken token = default)
    {
        var task = new global::TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain.SipBridgeTask(labels, options) { DomainUrl = domainUrl };

        await ExtendedRepository.AddAsync(task, token);
        Logger.LogDebug("Создана задача {taskId}", task.Id);

        return task;
    }
}
