/*
 * Puts the notices the manager reports as visible into a vertical, self-sizing strip, and shows
 * each one only for the docflow kind last passed to ShowFor. SetNotifications rebuilds the strip
 * and applies the remembered kind again. When a notice turns inactive, the manager marks it hidden
 * and the strip is filtered again. NotificationsContainerHolder hands the manager to the control
 * when the control registers, and passes each presentation change on to ShowFor.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Tools;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications
{
    /// <summary>
    /// The notices over the document list: those the manager shows, each only over the lists of the kinds it is
    /// for. A notice the user closes is hidden for good (the manager keeps that).
    /// </summary>
    public class NotificationsContainerUserControl : UserControl
    {
        public NotificationsContainerUserControl()
        {
            panel = new FlowLayoutPanel {Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true};
            Controls.Add(panel);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Starts hidden; ShowFor makes it visible only when at least one notice matches the
            // current kind.
            Visible = false;
        }

        public void SetNotifications([NotNull] INotificationsManager notificationsManager)
        {
            manager = notificationsManager ?? throw new ArgumentNullException(nameof(notificationsManager));
            // Clearing first means a repeated call does not add the same notices a second time.
            panel.Controls.Clear();
            foreach (var notification in manager.GetVisible())
            {
                var shown = notification;
                shown.IsActiveChanged += isActive =>
                    {
                        if (!isActive)
                        {
                            manager.MakeHidden(shown);
                            // Filters again with the remembered kind, so the container hides
                            // itself when the closed notice was the last one shown.
                            ShowFor(currentTab);
                        }
                    };
                panel.Controls.Add(shown);
            }
            // Until ShowFor has received a kind, currentTab is DCType.Unknown, so only notices
            // whose AllowedTabs include Unknown appear.
            ShowFor(currentTab);
        }

        /// <summary>Shows the active notices that are for the kind of docflow; the container only when there is one.</summary>
        public void ShowFor(DCType dcType)
        {
            currentTab = dcType;
            var any = false;
            foreach (var notification in panel.Controls.OfType<NotificationUserControlBase>())
            {
                var show = notification.IsActive && notification.AllowedTabs.Contains(dcType);
                // ShowNotification runs only when a hidden notice becomes shown, not on every call
                // for a notice that is already visible.
                if (show && !notification.Visible)
                    notification.ShowNotification();
                else if (!show)
                    notification.Visible = false;
                // Width follows the container's client width, with 100 as the floor: a client
                // width of 40 still gives 100.
                notification.Width = Math.Max(ClientSize.Width, 100);
                any |= show;
            }
            Visible = any;
        }

        private readonly FlowLayoutPanel panel;
        private INotificationsManager manager;
        private DCType currentTab = DCType.Unknown;
    }

    public class NotificationsContainerHolder : INotificationsContainerHolder
    {
        public NotificationsContainerHolder([NotNull] INotificationsManager notificationsManager)
        {
            this.notificationsManager = notificationsManager ?? throw new ArgumentNullException(nameof(notificationsManager));
        }

        public void RegisterNotificationsContainer(NotificationsContainerUserControl control)
        {
            container = control ?? throw new ArgumentNullException(nameof(control));
            container.SetNotifications(notificationsManager);
        }

        public void ChangeVisibility(Presentation.IDCPresentation dcPresentation)
        {
            // Does nothing until a container has registered.
            container?.ShowFor(dcPresentation.DCType);
        }

        private readonly INotificationsManager notificationsManager;
        private NotificationsContainerUserControl container;
    }
}
