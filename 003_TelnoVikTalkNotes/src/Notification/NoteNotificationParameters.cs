/*
 * Bundles a note, its notification parameters and a timezone offset for sending a note
 * notification.
 */
using TelnoVik.Talk.Notes.Models;

namespace TelnoVik.Talk.Notes.Notification;

public record NoteNotificationParameters
{
    public NotificationParameters? NotificationParameters { get; init; }
    public int TimezoneOffset { get; init; }
    public Note? Note { get; init; }
}
