/*
 * Creates a never-null array of notification controls.
 */
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Tools
{
    public interface INotificationsFactory
    {
        [NotNull]
        NotificationUserControlBase[] Create();
    }
}
