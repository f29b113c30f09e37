/*
 * Base for dismissible notification panels. It reports show and hide to a metrics sender under a
 * fixed label. On hide it sets IsActive to false and raises IsActiveChanged. The runtime type name
 * serves as the notification's identity. The parameterless constructor pairs a no-op sender with
 * the unknown label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Metrics;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications
{
    public class NotificationUserControlBase : UserControl
    {
        /// <summary>
        /// A no-op sender, so instances created through the parameterless constructor send no
        /// metrics.
        /// </summary>
        private class NotificationUserControlMetricsSenderStub : INotificationUserControlMetricsSender
        {
            public void SubmitShowEvent(MetricsConstant.Event.Label notificationNameLabel)
            {
            }

            public void SubmitClickOnTheLinkEvent(MetricsConstant.Event.Label notificationNameLabel)
            {
            }

            public void SubmitHideEvent(MetricsConstant.Event.Label notificationNameLabel)
            {
            }
        }

        public NotificationUserControlBase()
            : this(new NotificationUserControlMetricsSenderStub(), MetricsConstant.Event.Label.NotificationName_Unknown)
        {
        }

        public event Action<bool> IsActiveChanged;

        /// <summary>
        /// Starts true; HideNotification sets it to false and ShowNotification does not restore it.
        /// </summary>
        public bool IsActive { get; set; } = true;

        protected NotificationUserControlBase([NotNull] INotificationUserControlMetricsSender metricsSender, MetricsConstant.Event.Label notificationNameLabel)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
            this.notificationNameLabel = notificationNameLabel;
        }

        public void ShowNotification()
        {
            Show();
            metricsSender.SubmitShowEvent(notificationNameLabel);
        }

        public void HideNotification()
        {
            Hide();
            IsActive = false;
            // Raised after the flag is set, so handlers receive the new value, which is always
            // false here.
            IsActiveChanged?.Invoke(IsActive);
            metricsSender.SubmitHideEvent(notificationNameLabel);
        }

        /// <summary>
        /// Used as the key for saved visibility settings. Renaming a subclass changes the key, so
        /// any stored hidden state no longer matches.
        /// </summary>
        public string NotificationName => GetType().Name;

        protected void DrawBorder(Graphics graphics, Color color)
        {
            // Width and height are reduced by one because DrawRectangle covers one extra pixel.
            // This keeps the right and bottom edges inside the control.
            var rectangle = new Rectangle(
                ClientRectangle.X,
                ClientRectangle.Y,
                ClientRectangle.Width - 1,
                ClientRectangle.Height - 1);

            using (var pen = new Pen(color, 1))
                graphics.DrawRectangle(pen, rectangle);
        }

        /// <summary>
        /// The base allows no document-circulation types; subclasses override this to name theirs.
        /// </summary>
        protected internal virtual DCType[] AllowedTabs => new DCType[0];

        protected readonly INotificationUserControlMetricsSender metricsSender;
        protected readonly MetricsConstant.Event.Label notificationNameLabel;
    }
}
