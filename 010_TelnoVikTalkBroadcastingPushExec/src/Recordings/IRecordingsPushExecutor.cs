/*
 * Extends the recording executor contract with retrying an existing recording task by its id.
 */
using TelnoVik.Talk.Broadcasting.Executors.Recordings;

namespace TelnoVik.Talk.Broadcasting.Push.Executors.Recordings
{
    public interface IRecordingsPushExecutor : IRecordingsExecutor
    {
        Task RetryRecording(string taskId, CancellationToken token = default);
    }
}
