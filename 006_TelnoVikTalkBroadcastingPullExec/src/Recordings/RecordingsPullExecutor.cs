/*
 * Queues a recording by storing a recording task tagged recording=true and pull=true. It then
 * publishes a NewBroadcastingTaskEvent carrying the stored task's id. The event goes out only
 * after the repository call completes, so a failed store publishes nothing. The same token is
 * passed to both calls.
 */
using Backyard.Messaging;

using TelnoVik.Talk.Broadcasting.Executors.Recordings;
using TelnoVik.Talk.Broadcasting.Pull.Executors.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;

namespace TelnoVik.Talk.Broadcasting.Pull.Executors.Recordings;

public class RecordingsPullExecutor : IRecordingsPullExecutor, IRecordingsExecutor
{
    private readonly IRecordingTasksRepository _repository;
    private readonly IMessageSender _messageSender;

    public RecordingsPullExecutor(IRecordingTasksRepository repository, IMessageSender messageSender)
    {
        this._repository     = repository;
        this._messageSender = messageSender;
    }

    public async Task RunRecording(RecordingOptions options, string domainUrl, string? recordingId = null, CancellationToken token = default)
    {
        // Without an explicit id, one is built from the streaming key (or "stream" when the key is
        // null) plus the first five characters of a new GUID, for example "abc_3f2a1".
        var id = recordingId ?? $"{options.StreamingKey ?? "stream"}_{Guid.NewGuid().ToString().Substring(0, 5)}";
        var task = await this._repository.CreateRecordingTask(id, domainUrl, [
            new KeyValuePair<string, string>("recording", "true"),
            new KeyValuePair<string, string>("pull", "true")
        ], options, token);

        await this._messageSender.PublishEventAsync(new NewBroadcastingTaskEvent { TaskId = task.Id }, token);
    }
}
