using TelnoVik.Talk.Broadcasting.Executors.Recordings;

namespace TelnoVik.Talk.Broadcasting.Pull.Executors.Recordings;

/// <summary>
/// The recording entry points served by the pull executors (tasks taken by the executor hosts themselves).
/// </summary>
public interface IRecordingsPullExecutor : IRecordingsExecutor
{
}
