/*
 * Declares the entry point that runs a recording from the given options for a domain URL, with an
 * optional recording ID and cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;

namespace TelnoVik.Talk.Broadcasting.Executors.Recordings
{

    public interface IRecordingsExecutor
    {
        Task RunRecording(RecordingOptions options, string domainUrl, string recordingId = null, CancellationToken token = default);
    }
}
