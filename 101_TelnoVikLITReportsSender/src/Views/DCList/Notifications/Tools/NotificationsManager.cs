/*
 * Joins the factory, the settings and the filter. GetVisible creates all panels and drops those
 * whose saved configuration hides them. MakeHidden stores a permanent hide entry for a panel and
 * saves the settings. Panels are matched to stored entries by NotificationName, which is the
 * panel's type name.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using log4net;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Tools
{
    public class NotificationsManager : INotificationsManager
    {
        public NotificationsManager(
            [NotNull] INotificationsFactory notificationsFactory,
            [NotNull] IReportsSenderSettingsProvider settingsProvider,
            [NotNull] INotificationsFilter notificationsFilter)
        {
            this.notificationsFactory = notificationsFactory ?? throw new ArgumentNullException(nameof(notificationsFactory));
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
            this.notificationsFilter = notificationsFilter ?? throw new ArgumentNullException(nameof(notificationsFilter));
        }

        [NotNull]
        [ItemNotNull]
        public NotificationUserControlBase[] GetVisible()
        {
            // New panels are created on every call, so the caller receives fresh controls each
            // time.
            var createdNotifications = notificationsFactory.Create();
            var notificationConfigurations = settingsProvider.Settings.NotificationConfigurations;
            // Materialized to an array so the lazy filter runs once, against the current time.
            return notificationsFilter
                .GetVisible(createdNotifications, notificationConfigurations)
                .ToArray();
        }

        public bool MakeHidden([NotNull] NotificationUserControlBase notification)
        {
            // A null panel throws instead of returning false, because only exceptions inside the
            // update are caught.
            if (notification == null)
                throw new ArgumentNullException(nameof(notification));

            // Returns true only after the settings have been saved. Any exception is logged with
            // the panel name and yields false.
            try
            {
                // With DateTime.MaxValue, the filter's future-date check always holds, so the
                // panel stays hidden.
                var configuration = new NotificationConfiguration
                {
                    Name = notification.NotificationName, NextShowDateTime = DateTime.MaxValue
                };
                // NOTE Remove прежде Add для того, чтобы обновить запись,
                //      если такая уже была, учитывая Equals и GetHashCode
                //      в реализации класса NotificationConfiguration.
                settingsProvider.Settings.NotificationConfigurations.Remove(configuration);
                settingsProvider.Settings.NotificationConfigurations.Add(configuration);
                settingsProvider.Save();
                return true;
            }
            catch (Exception e)
            {
                log.Error($"Error while trying to make '{notification.NotificationName}' hidden", e);
                return false;
            }
        }

        private readonly INotificationsFactory notificationsFactory;
        private readonly IReportsSenderSettingsProvider settingsProvider;
        private readonly INotificationsFilter notificationsFilter;

        private static readonly ILog log = LogManager.GetLogger(string.Empty);
    }
}
