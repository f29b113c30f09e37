/*
 * Sends support-related usage metrics through the shared metrics sender: one event when the
 * support page is opened and one when the log upload finishes. Each send builds an event from a
 * topic key, an event path and optional variables, then calls Send. Any exception along the way is
 * logged through the root logger instead of reaching the caller.
 */
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using TelnoVik.LIT.KELite.Tools.Log4Net.Loggers;
using System;
using System.Collections.Generic;
using static TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant;

namespace TelnoVik.LIT.ReportsSender.Support.Metrics
{
    public class SupportMetricsSender : ISupportMetricsSender
    {
        private readonly IMetricsSender metricsSender;
        private readonly IRootLogger rootLogger;

        public SupportMetricsSender([NotNull] IMetricsSender metricsSender, [NotNull] IRootLogger rootLogger)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
            this.rootLogger = rootLogger ?? throw new ArgumentNullException(nameof(rootLogger));
        }

        /// <summary>
        /// The caller view goes into the event path so that opens from different places can be told
        /// apart; no variables are attached.
        /// </summary>
        public void TrySubmitClickOpen(Event.View caller)
        {
            try
            {
                metricsSender.Event.WithTopicKey(Topic.Support_Key)
                             .WithEventPath(Event.Category.Button, Event.Action.Open, caller: caller).WithVariables(null)
                             .Send();
            }
            catch(Exception e)
            {
                rootLogger.Error(e);
            }
        }

        public void TrySubmitUploadFilesCompleted(UploadStatus uploadStatus, TimeSpan timeSpent, long logsSize)
        {
            try
            {
                // Status and TimeSpent are sent as text, so a 65-second upload gives "00:01:05",
                // while Size stays a number.
                metricsSender.Event.WithTopicKey(Topic.Default_Key)
                             .WithEventPath(Event.Category.Button, Event.Action.UploadFilesCompleted)
                             .WithVariables(
                                 new Dictionary<string, Reporting.Api.Models.Info.Event.VariableValue>
                                 {
                                     {"Status", uploadStatus.ToString()},
                                     {"TimeSpent", timeSpent.ToString()},
                                     {"Size", logsSize}
                                 })
                             .Send();
            }
            catch(Exception e)
            {
                rootLogger.Error(e);
            }
        }
    }
}
