/*
 * Source of a recording: Talk is 0 and External implicitly 1.
 */
namespace TelnoVik.Talk.Recordings.Domain;

public enum ConferenceRecordingSource
{
    Talk = 0,
    External
}
