/*
 * A request listing host volumes, and a reply shape that adds a CanBeDeleted flag for each
 * recording and volume name.
 */
namespace TelnoVik.Talk.Api.Entities.Broadcasting
{
    public record TalkCheckedBroadcastingHostVolumeInfo(string RecordingId, string VolumeName, bool CanBeDeleted);
    public record TalkBroadcastingHostVolumesRequest(TalkBroadcastingHostVolumeInfo[] Volumes);
    public record TalkCheckedBroadcastingHostVolumes(TalkCheckedBroadcastingHostVolumeInfo[] Volumes);
}
