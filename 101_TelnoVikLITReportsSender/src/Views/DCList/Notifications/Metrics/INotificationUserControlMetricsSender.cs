/*
 * Submits three notification metric events, show, link click and hide, each tagged with the
 * notification's name label.
 */
using TelnoVik.LIT.KELite.Core.Service.Metrics;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Metrics
{
    public interface INotificationUserControlMetricsSender
    {
        void SubmitShowEvent(MetricsConstant.Event.Label notificationNameLabel);
        void SubmitClickOnTheLinkEvent(MetricsConstant.Event.Label notificationNameLabel);
        void SubmitHideEvent(MetricsConstant.Event.Label notificationNameLabel);
    }
}
