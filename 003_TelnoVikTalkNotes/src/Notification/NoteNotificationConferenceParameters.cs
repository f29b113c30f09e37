/*
 * A positional record holding a title string and a conference key string.
 */
namespace TelnoVik.Talk.Notes.Notification;

public record NoteNotificationConferenceParameters(
    string Title,
    string ConferenceKey
);
