/*
 * Returns visible notifications as a non-null array and hides a given one, returning a bool.
 */
namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Tools
{
    public interface INotificationsManager
    {
        [NotNull]
        NotificationUserControlBase[] GetVisible();

        bool MakeHidden([NotNull] NotificationUserControlBase notification);
    }
}
