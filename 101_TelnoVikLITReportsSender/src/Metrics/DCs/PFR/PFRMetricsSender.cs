/*
 * Sends one user-action metrics event for preparing a PFR report through the injected metrics
 * sender, with no variables attached.
 */
using System;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using EventCategory = TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant.Event.Category;
using EventAction = TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant.Event.Action;

namespace TelnoVik.LIT.ReportsSender.Metrics.DCs.PFR
{
    public class PFRMetricsSender : IPFRMetricsSender
    {
        public PFRMetricsSender([NotNull] IMetricsSender metricsSender)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException("metricsSender");
        }

        /// <summary>
        /// Nothing here catches exceptions, so a failure while building or sending the event
        /// reaches the caller.
        /// </summary>
        public void TrySubmitPreparePfrReportMetrics()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_UserAction, EventAction.PreparePfrReport)
                .WithVariables(null)
                .Send();
        }

        private readonly IMetricsSender metricsSender;
    }
}
