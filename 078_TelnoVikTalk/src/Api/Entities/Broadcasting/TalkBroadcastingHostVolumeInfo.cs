/*
 * Describes one host volume: its recording, name and volume type.
 */
using TelnoVik.Talk.Broadcasting.Constants;

namespace TelnoVik.Talk.Api.Entities.Broadcasting
{
    public record TalkBroadcastingHostVolumeInfo(string RecordingId, string VolumeName, VolumeTypes VolumeTypes);
}
