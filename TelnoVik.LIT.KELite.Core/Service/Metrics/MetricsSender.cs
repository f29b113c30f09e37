// TelnoVik.LIT.KELite.Core.Service.Metrics: metric events built step by step (topic, event path, variables) and handed to
// the reporting service's client.
using System;
using System.Collections.Generic;
using Reporting.Api.Models.Info.Event;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.RichReporting;

namespace TelnoVik.LIT.KELite.Core.Service.Metrics
{
    public interface IMetricsSender
    {
        /// <summary>A new event to fill and send.</summary>
        MetricsEvent Event { get; }
    }

    public class MetricsSender : IMetricsSender
    {
        private readonly IReportingApiClientHolder reportingApiClientHolder;

        public MetricsSender(IReportingApiClientHolder reportingApiClientHolder)
        {
            this.reportingApiClientHolder = reportingApiClientHolder ?? throw new ArgumentNullException(nameof(reportingApiClientHolder));
        }

        public MetricsEvent Event => new MetricsEvent(reportingApiClientHolder);
    }

    public class MetricsEvent
    {
        private readonly IReportingApiClientHolder reportingApiClientHolder;
        private readonly ReportingEvent reportingEvent = new ReportingEvent();

        internal MetricsEvent(IReportingApiClientHolder reportingApiClientHolder)
        {
            this.reportingApiClientHolder = reportingApiClientHolder;
        }

        public MetricsEvent WithTopicKey(MetricsConstant.Topic topic)
        {
            reportingEvent.Topic = topic.ToString();
            return this;
        }

        /// <summary>Category and action are always given; the label and the view where there are ones.</summary>
        public MetricsEvent WithEventPath(MetricsConstant.Event.Category category, MetricsConstant.Event.Action action,
                                          MetricsConstant.Event.Label? label = null, MetricsConstant.Event.View? caller = null)
        {
            reportingEvent.Category = category.ToString();
            reportingEvent.Action = action.ToString();
            reportingEvent.Label = label?.ToString();
            reportingEvent.View = caller?.ToString();
            return this;
        }

        /// <summary>No variables (null) sends the event without any.</summary>
        public MetricsEvent WithVariables(IDictionary<string, VariableValue> variables)
        {
            reportingEvent.Variables = variables == null ? null : new Dictionary<string, VariableValue>(variables);
            return this;
        }

        /// <summary>The event is about the account (and its head organization); none leaves it the program's own.</summary>
        public MetricsEvent ForAccountWithHeadOrg(IAccount account)
        {
            if (account is IServerAccount serverAccount)
            {
                reportingEvent.AbonentId = serverAccount.AbonentId;
                reportingEvent.UserId = serverAccount.UserId;
            }
            reportingEvent.HeadOrganization = account?.FindHeadOrganization()?.GetInnKpp().ToString();
            return this;
        }

        public void Send()
        {
            if (reportingEvent.Topic == null || reportingEvent.Category == null)
                throw new InvalidOperationException("A metric event needs its topic and event path before it is sent");
            reportingApiClientHolder.Put(reportingEvent);
        }
    }
}
