/*
 * Creates a bridge task tagged sip=true and pull=true through the repository's
 * CreateSipGatewayTask. It then publishes a NewBroadcastingTaskEvent with the task id and returns
 * that id. Publishing waits for the store to finish, so a throwing store sends no event. The
 * cancellation token reaches both calls.
 */
using Backyard.Messaging;

using TelnoVik.Talk.Broadcasting.Pull.Executors.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Bridges.Domain;

namespace TelnoVik.Talk.Broadcasting.Pull.Executors.Sip.Bridges;

public class SipBridgesPullExecutor : ISipBridgesPullExecutor
{
    private readonly ISipBridgeTasksRepository _repository;
    private readonly IMessageSender _messageSender;

    public SipBridgesPullExecutor(IMessageSender messageSender, ISipBridgeTasksRepository repository)
    {
        this._messageSender = messageSender;
        this._repository    = repository;
    }

    public async Task<string> RunSipBridge(SipBridgeOptions options, string domainUrl, CancellationToken token = default)
    {
        var task = await this._repository.CreateSipGatewayTask([
              new KeyValuePair<string, string>("sip", "true"),
              new KeyValuePair<string, string>("pull", "true")
          ], domainUrl, options, token);

        await this._messageSender.PublishEventAsync(new NewBroadcastingTaskEvent { TaskId = task.Id }, token);
        return task.Id;
    }
}
