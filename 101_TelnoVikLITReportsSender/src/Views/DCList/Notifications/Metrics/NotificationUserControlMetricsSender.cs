/*
 * Sends notification-panel metrics through the shared metrics sender. Each public method picks a
 * topic and an action. All events use the notifications category, with the notification's label as
 * the third path element. Show and link-click events go to the update-notifications topic, while
 * hide events go to the features topic.
 */
using System;
using JetBrains.Annotations;
using Reporting.Api.Models.Info.Event;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using static TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Metrics
{
    public class NotificationUserControlMetricsSender : INotificationUserControlMetricsSender
    {
        public NotificationUserControlMetricsSender([NotNull] IMetricsSender metricsSender)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
        }

        public void SubmitShowEvent(Event.Label notificationNameLabel)
        {
            SubmitEvent(Topic.ECSUpdateNotifications, Event.Action.Show, notificationNameLabel);
        }
        
        public void SubmitClickOnTheLinkEvent(Event.Label notificationNameLabel)
        {
            SubmitEvent(Topic.ECSUpdateNotifications, Event.Action.Click, notificationNameLabel);
        }
        
        public void SubmitHideEvent(Event.Label notificationNameLabel)
        {
            SubmitEvent(Topic.ECSFeatures, Event.Action.Close, notificationNameLabel);
        }

        private void SubmitEvent(Topic topicKey, Event.Action action, Event.Label label)
        {
            // The fourth event-path element and the event variables are passed as null, so each
            // event carries only the category, action and label.
            metricsSender
                .Event
                .WithTopicKey(topicKey)
                .WithEventPath(Event.Category.ECSNotifications, action, label, null)
                .WithVariables(null)
                .Send();
        }
        
        private readonly IMetricsSender metricsSender;
    }
}
