/*
 * Kinds of media source. None is zero, the default value.
 */
namespace TelnoVik.Talk.ConferenceTools.TransferData.Source;

public enum WebRtcSourceType
{
    None = 0,
    OggFile = 1,
    OggFileToTalk = 2,
    AudioTestMusic = 3,
    Talk = 4,
}
