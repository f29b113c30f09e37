/*
 * Names a volume to delete and the host it belongs to.
 */
namespace TelnoVik.Talk.Broadcasting.HostPool.Domain;

public class RecordingDeleteVolumeCommand
{
    public string BroadcastingHostId { get; init; }
    public string VolumeName { get; init; }
}
