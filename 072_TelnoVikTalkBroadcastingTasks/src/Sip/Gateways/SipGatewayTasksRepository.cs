/*
 * Persists new SIP gateway tasks through the shared broadcasting task repository base.
 */
using Microsoft.Extensions.Logging;

using MongoDB.Driver;

using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways;

public class SipGatewayTasksRepository : BroadcastingTaskRepository<SipGatewayTask>, ISipGatewayTasksRepository
{
    public SipGatewayTasksRepository(IExtendedRepository<SipGatewayTask> repository, ILogger<SipGatewayTasksRepository> logger)
        : base(repository, logger)
    {
    }

    /// <summary>
    /// Builds the task with its domain URL set and adds it to storage. It then logs the new Id and
    /// returns that same instance. A failing AddAsync throws before the log line, so no task is
    /// returned.
    /// </summary>
    public async Task<SipGatewayTask> CreateSipGatewayTask(
        IReadOnlyCollection<KeyValuePair<string, string>> labels,
        string domainUrl,
        SipGatewayOptions options,
        CancellationToken token = default)
    {
        var task = new SipGatewayTask(labels, options) {DomainUrl = domainUrl};

        await ExtendedRepository.AddAsync(task, token);
        Logger.LogDebug("Создана задача {taskId}", task.Id);

        return task;
    }
}
