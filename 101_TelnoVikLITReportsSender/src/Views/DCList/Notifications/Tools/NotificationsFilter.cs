/*
 * Hides notifications whose saved configuration schedules their next showing in the future,
 * matching each panel to configurations by notification name. A panel with no configuration stays
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Tools
{
    public class NotificationsFilter : INotificationsFilter
    {
        [NotNull]
        [ItemNotNull]
        public IEnumerable<NotificationUserControlBase> GetVisible(
            [NotNull] [ItemNotNull] IEnumerable<NotificationUserControlBase> notifications,
            [NotNull] [ItemNotNull] IEnumerable<NotificationConfiguration> notificationConfigurations)
        {
            if (notifications == null)
                throw new ArgumentNullException(nameof(notifications));
            if (notificationConfigurations == null)
                throw new ArgumentNullException(nameof(notificationConfigurations));

            // Uses local time. A configuration whose NextShowDateTime is at or before now no
            // longer hides its panel.
            var hiddenConfigurations = notificationConfigurations
                .Where(x => x.NextShowDateTime > DateTime.Now);
            // The names are gathered into a set once, so each visibility test is a hash lookup and
            // duplicate names collapse. The time cut-off is fixed at this call, even though the
            // returned filter runs lazily.
            var hiddenNotificationNames = new HashSet<string>(hiddenConfigurations.Select(x => x.Name));

            return notifications
                .Where(x => IsVisible(x, hiddenNotificationNames));
        }

        [Pure]
        private bool IsVisible([NotNull] NotificationUserControlBase notification, [NotNull] ICollection<string> hiddenNotificationNames)
        {
            return !hiddenNotificationNames.Contains(notification.NotificationName);
        }
    }
}
