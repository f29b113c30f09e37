/*
 * Sends addition metrics for a batch of add-document holders. Holders whose command has no
 * DCTypeToAdd are dropped first. One batch event with counts and the current tab is sent, then one
 * event per remaining holder, using variables from the collector and the account of the command's
 * DC. Any exception after the null check is logged and swallowed. A failed send therefore stops
 * the remaining events but never reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using log4net;

using Reporting.Api.Models.Info.Event;

using TelnoVik.LIT.KELite.Core.Service.Metrics;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;

namespace TelnoVik.LIT.ReportsSender.Metrics.DCs.Addition
{
    public class DCsAdditionMetricsSender : IDCsAdditionMetricsSender
    {
        public DCsAdditionMetricsSender([NotNull] IMetricsSender metricsSender, [NotNull] IDCAddingMetricsVariablesCollector dcAddingMetricsVariablesCollector)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
            this.dcAddingMetricsVariablesCollector = dcAddingMetricsVariablesCollector ?? throw new ArgumentNullException(nameof(dcAddingMetricsVariablesCollector));
        }

        public void TrySubmit(Guid batchId, IAddDocumentCommandHolder[] holders, string currentTabName)
        {
            if (holders == null)
                throw new ArgumentNullException(nameof(holders));
            try
            {
                // Only holders with a DCTypeToAdd are counted or reported. Holders without one
                // produce no events at all.
                var actualHolders = holders.Where(x => x.Command.DCTypeToAdd != null).ToArray();
                // The batch event goes first, so if it throws, none of the per-holder events are
                // sent.
                SendReportsBatchAdditionEvent(batchId, actualHolders, currentTabName);
                foreach (var holder in actualHolders)
                    SendReportAdditionEvent(batchId, holder);
            }
            catch (Exception e)
            {
                log.Error("Error while trying to send DCs adding metrics", e);
            }
        }

        private void SendReportsBatchAdditionEvent(Guid batchId, IAddDocumentCommandHolder[] dcHolders, string currentTabName)
        {
            // Count covers all filtered holders and SuccessfulCount only those that are OK or
            // Warning. For example, 5 holders with 3 succeeded give Count 5 and SuccessfulCount 3.
            metricsSender.Event
                         .WithTopicKey(MetricsConstant.Topic.AboutOrg)
                         .WithEventPath(MetricsConstant.Event.Category.ReportsSenderBatch,
                                        MetricsConstant.Event.Action.Addition)
                         .WithVariables(new Dictionary<string, VariableValue>
                             {
                                     {"BatchID", batchId},
                                     {"Count", dcHolders.Length},
                                     {"SuccessfulCount", dcHolders.Count(x => x.IsOKOrWarning)},
                                     {"CurrentTab", currentTabName}
                             })
                         .Send();
        }

        private void SendReportAdditionEvent(Guid batchId, IAddDocumentCommandHolder dcHolder)
        {
            // The account is null whenever the command has no DC, as with a failed addition, and
            // that null is passed to ForAccountWithHeadOrg as is.
            var account = dcHolder.Command.DC?.Account;
            metricsSender.Event
                         .WithTopicKey(MetricsConstant.Topic.AboutOrg)
                         .WithEventPath(MetricsConstant.Event.Category.ReportsSender,
                                        MetricsConstant.Event.Action.Addition)
                         .WithVariables(dcAddingMetricsVariablesCollector.Collect(batchId, dcHolder))
                         .ForAccountWithHeadOrg(account)
                         .Send();
        }

        private readonly IMetricsSender metricsSender;
        private readonly IDCAddingMetricsVariablesCollector dcAddingMetricsVariablesCollector;
        private static readonly ILog log = LogManager.GetLogger("");
    }
}
