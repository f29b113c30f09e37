/*
 * Builds the metric variables for one document addition. Base variables come from the holder
 * extractor. When the holder is OK or Warning and its command has a DC, the dictionaries collected
 * from that DC are merged in after them. A "FormNames" entry is written last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using log4net;

using Reporting.Api.Models.Info.Event;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Metrics.DCs;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;
using TelnoVik.LIT.ReportsSender.Metrics.DCs.Addition.VariablesExtractors;

namespace TelnoVik.LIT.ReportsSender.Metrics.DCs.Addition
{
    public class DCAddingMetricsVariablesCollector : IDCAddingMetricsVariablesCollector
    {
        public DCAddingMetricsVariablesCollector([NotNull] IDocumentAdditionCommandHolderMetricsVariablesExtractor holderMetricsVariablesExtractor,
                                                 [NotNull] IDCMetricsVariablesCollector dcMetricsVariablesCollector,
                                                 [NotNull] IDictionaryTools dictionaryTools)
        {
            this.holderMetricsVariablesExtractor = holderMetricsVariablesExtractor ?? throw new ArgumentNullException(nameof(holderMetricsVariablesExtractor));
            this.dcMetricsVariablesCollector = dcMetricsVariablesCollector ?? throw new ArgumentNullException(nameof(dcMetricsVariablesCollector));
            this.dictionaryTools = dictionaryTools ?? throw new ArgumentNullException(nameof(dictionaryTools));
        }

        public IDictionary<string, VariableValue> Collect(Guid batchId, IAddDocumentCommandHolder holder)
        {
            if (holder == null)
                throw new ArgumentNullException(nameof(holder));
            var variables = holderMetricsVariablesExtractor.Extract(batchId, holder);
            var dcVariables = CollectDCVariables(holder);
            // Merge runs only when there are extra dictionaries, with the base dictionary first in
            // the sequence. Otherwise the extractor's dictionary is returned as it is, and the
            // next line writes into it.
            variables = dcVariables.Length > 0 ? dictionaryTools.Merge(new[] {variables}.Concat(dcVariables)) : variables;
            // The indexer overwrites any FormNames key that came from the merge. The names are
            // joined with "|", so ["A", "B"] becomes "A|B".
            variables["FormNames"] = string.Join("|", holder.Command.FormNames);
            return variables;
        }

        /// <summary>
        /// Returns an empty array rather than null when the holder failed or has no DC, so Collect
        /// skips merging and keeps only the base variables.
        /// </summary>
        private IDictionary<string, VariableValue>[] CollectDCVariables(IAddDocumentCommandHolder holder)
        {
            if (!holder.IsOKOrWarning)
                return new IDictionary<string, VariableValue>[0];
            var dc = holder.Command.DC;
            if (dc == null)
            {
                // The inconsistency is logged instead of thrown, so the metric is still sent with
                // the base variables.
                log.Error("DC was null although CommandState was OK or Warning");
                return new IDictionary<string, VariableValue>[0];
            }
            return dcMetricsVariablesCollector.Collect(dc);
        }

        private readonly IDocumentAdditionCommandHolderMetricsVariablesExtractor holderMetricsVariablesExtractor;
        private readonly IDCMetricsVariablesCollector dcMetricsVariablesCollector;
        private readonly IDictionaryTools dictionaryTools;
        private static readonly ILog log = LogManager.GetLogger("");
    }
}
