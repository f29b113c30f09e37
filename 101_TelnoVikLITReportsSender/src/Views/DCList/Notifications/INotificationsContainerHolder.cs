/*
 * Takes a notifications container to register, and changes visibility for a given IDCPresentation;
 * both arguments are NotNull.
 */
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications
{
    public interface INotificationsContainerHolder
    {
        void RegisterNotificationsContainer([NotNull] NotificationsContainerUserControl control);
        void ChangeVisibility([NotNull] IDCPresentation dcPresentation);
    }
}
