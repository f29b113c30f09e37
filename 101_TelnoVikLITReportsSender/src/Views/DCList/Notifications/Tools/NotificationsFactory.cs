/*
 * Builds a fresh set of notification panels, giving each only the dependencies it uses. Three
 * panels are always created, and a mass-sending panel is appended when the ShowKewebMassSendingAd
 * setting is on. The array keeps the order shown, and every call makes new control instances.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Fonts;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Metrics;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Tools
{
    public class NotificationsFactory : INotificationsFactory
    {
        /// <summary>
        /// All five dependencies are checked here, because they are handed on to panels that are
        /// created later.
        /// </summary>
        public NotificationsFactory(
            [NotNull] INotificationUserControlMetricsSender metricsSender,
            [NotNull] IModernFontApplier modernFontApplier,
            [NotNull] IAccountCore accountCore,
            [NotNull] IBrowser browser,
            [NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
            this.modernFontApplier = modernFontApplier ?? throw new ArgumentNullException(nameof(modernFontApplier));
            this.accountCore = accountCore ?? throw new ArgumentNullException(nameof(accountCore));
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
            this.reportsSenderSettingsProvider = reportsSenderSettingsProvider ?? throw new ArgumentNullException(nameof(reportsSenderSettingsProvider));
        }
        
        public NotificationUserControlBase[] Create()
        {
            // The setting is read on every call, so a change takes effect the next time the panels
            // are built.
            if (reportsSenderSettingsProvider.Settings.ShowKewebMassSendingAd)
            {
                return new NotificationUserControlBase[]
                {
                    new SfrRemovalNotificationUserControl(metricsSender),
                    new FssRemovalNotificationUserControl(metricsSender),
                    new LettersRemovalNotificationUserControl(metricsSender, accountCore, browser),
                    new KewebMassSendingNotificationUserControl(metricsSender, modernFontApplier, accountCore, browser),
                };
            }

            // Without the setting, the result is the same three panels in the same order; only the
            // mass-sending panel depends on it.
            return new NotificationUserControlBase[]
            {
                new SfrRemovalNotificationUserControl(metricsSender),
                new FssRemovalNotificationUserControl(metricsSender),
                new LettersRemovalNotificationUserControl(metricsSender, accountCore, browser),
            };
        }

        private readonly INotificationUserControlMetricsSender metricsSender;
        private readonly IModernFontApplier modernFontApplier;
        private readonly IAccountCore accountCore;
        private readonly IBrowser browser;
        private readonly IReportsSenderSettingsProvider reportsSenderSettingsProvider;
    }
}
