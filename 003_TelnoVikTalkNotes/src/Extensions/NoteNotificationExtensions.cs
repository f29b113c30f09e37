/*
 * Maps a note link to notification parameters, passing its title, type and target key in that
 * order.
 */
using TelnoVik.Talk.Notes.Models;
using TelnoVik.Talk.Notes.Notification;

namespace TelnoVik.Talk.Notes.Extensions
{
    public static class NoteNotificationExtensions
    {
        public static NotificationParameters ToNotificationParameters(this NoteLink link)
        {
            return new NotificationParameters(link.Title, link.Type, link.TargetKey);
        }
    }
}
