/*
 * Reports two metrics events through the injected metrics sender. One is sent at startup and
 * carries the current ShowRequestFnsNewsForPeriodAction setting. The other is sent when the user
 * clicks the manual request-for-period button and carries the document-circulation type. Each
 * method first builds a variables dictionary, then runs the same fluent chain: topic key, event
 * path, variables, Send. Exceptions from that chain are caught and written to the root logger, so
 * a failed send does not interrupt the caller.
 */
using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using TelnoVik.LIT.KELite.Tools.Log4Net.Loggers;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using Reporting.Api.Models.Info.Event;
using EventCategory = TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant.Event.Category;
using EventAction = TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant.Event.Action;
using EventLabel = TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant.Event.Label;

namespace TelnoVik.LIT.ReportsSender.Metrics
{
    public class RequestFnsForPeriodMetricsSender : IRequestFnsForPeriodMetricsSender
    {
        public RequestFnsForPeriodMetricsSender([NotNull] IMetricsSender metricsSender, [NotNull] IReportsSenderSettingsProvider settingsProvider, [NotNull] IRootLogger logger)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException("metricsSender");
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException("settingsProvider");
            this.logger = logger ?? throw new ArgumentNullException("logger");
        }

        public void TrySubmitSettingsStatistics()
        {
            // The setting is read before the try block, so an exception while reading settings is
            // not caught here and propagates to the caller.
            var variables = new Dictionary<string, VariableValue>
            {
                {"ShowRequestFnsNewsForPeriodAction", settingsProvider.Settings.ShowRequestFnsNewsForPeriodAction}
            };

            try
            {
                // Filed under the Startup topic with EventAction.None, because this is a snapshot
                // of configuration rather than a user action.
                metricsSender.Event
                    .WithTopicKey(MetricsConstant.Topic.Startup)
                    .WithEventPath(EventCategory.Event_RequestPackagesForPeriodMetricsSender, EventAction.None, EventLabel.StartupSettings)
                    .WithVariables(variables)
                    .Send();
            }
            catch (Exception exception)
            {
                logger.Error("Error while trying submit request fns for period settings metrics", exception);
            }
        }

        public void TrySubmitRequestPackagesForPeriodButtonClickEvent(DCType dcType)
        {
            // Interpolation formats the enum with ToString, which yields the member name for a
            // defined value and the number otherwise.
            var variables = new Dictionary<string, VariableValue>
            {
                {"DCType", $"{dcType}"}
            };
            try
            {
                metricsSender.Event
                    .WithTopicKey(MetricsConstant.Topic.UserAction)
                    .WithEventPath(EventCategory.Event_UserAction, EventAction.MassiveRequestFnsNewsForPeriodButtonClick, EventLabel.RequestManuallyButtonClick)
                    .WithVariables(variables)
                    .Send();
            }
            catch (Exception exception)
            {
                // This uses the same message text as TrySubmitSettingsStatistics.
                logger.Error("Error while trying submit request fns for period settings metrics", exception);
            }
        }

        private readonly IMetricsSender metricsSender;
        private readonly IReportsSenderSettingsProvider settingsProvider;
        private readonly IRootLogger logger;
    }
}
