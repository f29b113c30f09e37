/*
 * Deferred notification states; numbering starts at one, not zero.
 */
namespace TelnoVik.Talk.Notes.Enums
{
    public enum NoteNotifyState
    {
        Scheduled = 1,
        Success,
        Error,
        Canceled
    }
}
