/*
 * Persists new relay tasks through the shared broadcasting task repository base.
 */
using Microsoft.Extensions.Logging;

using MongoDB.Driver;

using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay;

public class RelayTasksRepository : BroadcastingTaskRepository<RelayTask>, IRelayTasksRepository
{
    public RelayTasksRepository(
        IExtendedRepository<RelayTask> repository,
        ILogger<RelayTasksRepository> logger)
        : base(repository, logger)
    {
    }

    /// <summary>
    /// Sets the domain URL on the new task and adds it to storage before logging its Id. If
    /// AddAsync throws, the method ends there and returns no task.
    /// </summary>
    public async Task<RelayTask> CreateRelayTask(
        IReadOnlyCollection<KeyValuePair<string, string>> labels,
        string domainUrl,
        RelayOptions options,
        CancellationToken token = default)
    {
        var task = new RelayTask(labels, options) {DomainUrl = domainUrl};

        await ExtendedRepository.AddAsync(task, token);
        Logger.LogDebug("Создана задача {taskId}", task.Id);

        return task;
    }
}
