/*
 * Pairs a broadcasting host Id with a volume name; both can be set only during initialization.
 */
namespace TelnoVik.Talk.Broadcasting.Push.HostPool.Domain
{
    public class RecordingDeleteVolumeCommand
    {
        public string BroadcastingHostId { get; init; }

        public string VolumeName { get; init; }
    }
}
