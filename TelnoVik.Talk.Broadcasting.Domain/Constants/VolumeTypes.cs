namespace TelnoVik.Talk.Broadcasting.Constants;

/// <summary>
/// Kind of data a recorder's docker volume holds (label "volume.type", volume name suffix "_video"/"_audio").
/// No member is 0, so a volume name that does not parse reads as neither.
/// </summary>
public enum VolumeTypes
{
    Video = 1,
    Audio = 2
}
