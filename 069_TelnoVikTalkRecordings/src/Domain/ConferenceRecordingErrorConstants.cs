/*
 * Holds a single string constant used as a recorder error code.
 */
namespace TelnoVik.Talk.Recordings.Domain;

public static class ConferenceRecordingErrorConstants
{
    public const string RecorderError = "hung";
}
