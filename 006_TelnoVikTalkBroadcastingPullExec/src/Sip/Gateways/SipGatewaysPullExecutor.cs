/*
 * Stores a SIP gateway task tagged sip=true and pull=true, then publishes a
 * NewBroadcastingTaskEvent with the task id and returns that id. Because the publish follows the
 * awaited store, a store that throws leaves no event behind. The cancellation token reaches both
 * calls.
 */
using Backyard.Messaging;

using TelnoVik.Talk.Broadcasting.Pull.Executors.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways;
using TelnoVik.Talk.Broadcasting.Tasks.Sip.Gateways.Domain;

namespace TelnoVik.Talk.Broadcasting.Pull.Executors.Sip.Gateways;

public class SipGatewaysPullExecutor : ISipGatewaysPullExecutor
{
    private readonly ISipGatewayTasksRepository _repository;
    private readonly IMessageSender _messageSender;

    public SipGatewaysPullExecutor(ISipGatewayTasksRepository repository, IMessageSender messageSender)
    {
        this._repository     = repository;
        this._messageSender = messageSender;
    }

    public async Task<string> RunSipGateway(SipGatewayOptions options, string domainUrl, CancellationToken token = default)
    {
        var task = await this._repository.CreateSipGatewayTask([
              new KeyValuePair<string, string>("sip", "true"),
              new KeyValuePair<string, string>("pull", "true")
          ], domainUrl, options, token);

        await this._messageSender.PublishEventAsync(new NewBroadcastingTaskEvent { TaskId = task.Id }, token);
        return task.Id;
    }
}
