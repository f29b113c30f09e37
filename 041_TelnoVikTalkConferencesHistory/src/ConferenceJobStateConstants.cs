/*
 * Shared constants: a job state name and a day-first, 24-hour timestamp format.
 */
namespace TelnoVik.Talk.ConferencesHistory;

public static class ConferenceJobStateConstants
{
    public const string StateName = "FindFinishedConferencesJob";
    public const string DateTimeFormat = "dd.MM.yyyy HH:mm:ss";
}
