/*
 * Status values 0 to 5 that SetStatus assigns to video editor versions.
 */
namespace TelnoVik.Talk.Recordings.Domain;

public enum ConferenceRecordingModifiedStatus
{
    Queued = 0,

    Running = 1,

    Published = 2,

    Canceled = 3,

    Failed = 4,

    Replaced = 5,
}
