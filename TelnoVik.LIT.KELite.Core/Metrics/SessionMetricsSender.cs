// TelnoVik.LIT.KELite.Core.Metrics: the metric events of the program's own run: it started and it ended.
using System;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using static TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant;

namespace TelnoVik.LIT.KELite.Core.Metrics
{
    public interface ISessionMetricsSender
    {
        void SubmitApplicationLaunch();
        void SubmitApplicationShutdown();
    }

    /// <summary>
    /// Launch and shutdown differ only in the action. Both go under the startup topic and the
    /// application category, with no label, no account and null variables.
    /// </summary>
    public class SessionMetricsSender : ISessionMetricsSender
    {
        private readonly IMetricsSender metricsSender;

        public SessionMetricsSender(IMetricsSender metricsSender)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
        }

        public void SubmitApplicationLaunch() => Submit(Event.Action.Launch);

        public void SubmitApplicationShutdown() => Submit(Event.Action.Shutdown);

        private void Submit(Event.Action action) =>
            metricsSender.Event
                         .WithTopicKey(Topic.Startup)
                         .WithEventPath(Event.Category.Application, action)
                         .WithVariables(null)
                         .Send();
    }
}
