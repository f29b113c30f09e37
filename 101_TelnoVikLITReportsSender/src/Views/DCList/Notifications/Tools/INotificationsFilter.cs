/*
 * Selects which notification controls are visible given their configurations; all inputs and the
 * resulting sequence are non-null, so an empty sequence means none are visible.
 */
using System.Collections.Generic;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Tools
{
    public interface INotificationsFilter
    {
        [NotNull]
        IEnumerable<NotificationUserControlBase> GetVisible([NotNull] IEnumerable<NotificationUserControlBase> notifications,
                                                            [NotNull] IEnumerable<NotificationConfiguration> notificationConfigurations);
    }
}
