/*
 * Builds the base dictionary of metric variables for one add-document holder. It holds the batch
 * id, the command state as text, the exception message if any, the file names joined with "|", and
 * the type text from the type extractor.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using Reporting.Api.Models.Info.Event;

using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;

namespace TelnoVik.LIT.ReportsSender.Metrics.DCs.Addition.VariablesExtractors
{
    public class DocumentAdditionCommandHolderMetricsVariablesExtractor : IDocumentAdditionCommandHolderMetricsVariablesExtractor
    {
        public DocumentAdditionCommandHolderMetricsVariablesExtractor([NotNull] IDocumentAdditionDCTypeExtractor dcTypeExtractor)
        {
            this.dcTypeExtractor = dcTypeExtractor ?? throw new ArgumentNullException(nameof(dcTypeExtractor));
        }

        public IDictionary<string, VariableValue> Extract(Guid batchId, IAddDocumentCommandHolder holder)
        {
            if (holder == null)
                throw new ArgumentNullException(nameof(holder));
            // A new dictionary is built on each call, so the caller can add to it. ErrorMessages
            // is null when the holder has no exception, and DCType may be null when the extractor
            // finds no type.
            return new Dictionary<string, VariableValue>
                {
                        {"BatchID", batchId},
                        {"State", holder.CommandState.ToString()},
                        {"ErrorMessages", holder.Exception?.Message},
                        {"FileNames", string.Join("|", holder.Command.FileNames)},
                        {"DCType", dcTypeExtractor.ExtractFrom(holder.Command)}
                };
        }

        private readonly IDocumentAdditionDCTypeExtractor dcTypeExtractor;
    }
}
