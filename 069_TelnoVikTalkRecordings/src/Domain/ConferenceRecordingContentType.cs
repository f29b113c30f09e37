/*
 * Lists the two content kinds a recording can have: video or audio.
 */
namespace TelnoVik.Talk.Recordings.Domain;

public enum ConferenceRecordingContentType
{
    Video,
    Audio,
}
