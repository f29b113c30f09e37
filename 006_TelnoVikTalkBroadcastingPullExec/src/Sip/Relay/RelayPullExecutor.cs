/*
 * Stores a relay task with the same sip=true and pull=true tags the gateway and bridge executors
 * use. It then publishes a NewBroadcastingTaskEvent with the task id and returns it. Because the
 * event follows the awaited store, a failed store publishes nothing.
 */
using Backyard.Messaging;

using TelnoVik.Talk.Broadcasting.Pull.Executors.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Relay.Domain;

namespace TelnoVik.Talk.Broadcasting.Pull.Executors.Sip.Relay;

public class RelayPullExecutor : IRelayPullExecutor
{
    private readonly IRelayTasksRepository _repository;
    private readonly IMessageSender _messageSender;

    public RelayPullExecutor(IRelayTasksRepository repository, IMessageSender messageSender)
    {
        this._repository     = repository;
        this._messageSender = messageSender;
    }

    public async Task<string> RunRelay(RelayOptions options, string domainUrl, CancellationToken token = default)
    {
        var task = await this._repository.CreateRelayTask([
              new KeyValuePair<string, string>("sip", "true"),
              new KeyValuePair<string, string>("pull", "true")
          ], domainUrl, options, token);

        await this._messageSender.PublishEventAsync(new NewBroadcastingTaskEvent { TaskId = task.Id }, token);
        return task.Id;
    }
}
