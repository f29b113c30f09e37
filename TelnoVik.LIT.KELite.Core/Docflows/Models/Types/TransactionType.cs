// TelnoVik.LIT.KELite.Core.Docflows.Models.Types: the transactions of the docflows as the program tells them apart: the
// ones a docflow's status rests on (critical: when one can't be received, its place is shown in the docflow), by the
// documents they bring.
using System;
using System.Collections.Generic;
using System.Linq;
using KE.API.TransportObjects.Constants.Ion534;
using KE.API.TransportObjects.Constants.Report534;
using KE.API.TransportObjects.Constants.StatReports;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.KELite.Core.Docflows.Models.Types
{
    public static class TransactionType
    {
        /// <summary>The transaction name of documents that came in a transaction of a type the program does not know.</summary>
        public const string UnknownDocuments = "urn:transaction:unknown-documents";
    }

    public interface ICriticalTransactionsMap
    {
        /// <summary>The critical transactions of the kind of docflow that bring documents of the matches' classes.</summary>
        ICollection<string> GetCriticalTransactions(DCType dcType, IList<DocumentMatch> match);

        /// <summary>The critical transactions of the kind of docflow.</summary>
        ICollection<string> GetCriticalTransactions(DCType dcType);
    }

    /// <summary>
    /// Each critical transaction of a kind of docflow with the class of the document it brings, named as the kind's
    /// document class is (a match of that class or of a class it derives from finds it).
    /// </summary>
    public class CriticalTransactionsMap : ICriticalTransactionsMap
    {
        private static readonly Dictionary<DCType, Dictionary<string, string>> documentsOfTransactions = new Dictionary<DCType, Dictionary<string, string>>
            {
                {
                    DCType.Fns, new Dictionary<string, string>
                        {
                            {Report534TransactionTypes.ReportReceipt, "DateConfirmationDocument"},
                            {Report534TransactionTypes.AcceptanceResultPositive, "AcceptanceResultPositiveDocument"},
                            {Report534TransactionTypes.AcceptanceResultNegative, "AcceptanceResultNegativeDocument"},
                            {Report534TransactionTypes.ProcessingResultOK, "ProcessingResultPositiveDocument"},
                            {Report534TransactionTypes.ProcessingResultPrecise, "ProcessingResultNegativeDocument"},
                            {Report534TransactionTypes.AcceptanceResult2Ndfl, "AcceptanceResult2NdflProtocolDocument"},
                            {Report534TransactionTypes.ErrorNotification, "ErrorNotificationDocument"}
                        }
                },
                {
                    DCType.FnsIon, new Dictionary<string, string>
                        {
                            {Ion534TransactionTypes.IonAcceptanceResultPositive, "FnsIonProtocolDocument"},
                            {Ion534TransactionTypes.IonAcceptanceResultNegative, "FnsIonProtocolDocument"},
                            {Ion534TransactionTypes.IonResponse, "FnsIonResponseDocument"}
                        }
                },
                {
                    DCType.Pfr, new Dictionary<string, string>
                        {
                            {"urn:transaction:pfr-report-report-acknowledgement", "PFRReportAcknowledgementDocument"},
                            {"urn:transaction:pfr-report-protocol-positive", "PFRReportProtocolDocument"},
                            {"urn:transaction:pfr-report-protocol-negative", "PFRReportProtocolDocument"},
                            {"urn:transaction:pfr-report-report-send-error", "PFRSendErrorDocument"}
                        }
                },
                {
                    DCType.Fss, new Dictionary<string, string>
                        {
                            {"urn:transaction:fss-report-acceptance-result", "FssReportConfirmationDocument"},
                            {"urn:transaction:fss-report-error", "FssErrorDocument"}
                        }
                },
                {
                    DCType.Stat, new Dictionary<string, string>
                        {
                            {StatReportsTransactionTypes.ProtocolPositive, "StatReportProtocolPositiveDocument"},
                            {StatReportsTransactionTypes.ProtocolNegative, "StatReportProtocolNegativeDocument"},
                            {StatReportsTransactionTypes.ProtocolV2Positive, "StatReportProtocolV2PositiveDocument"},
                            {StatReportsTransactionTypes.ProtocolV2Negative, "StatReportProtocolV2NegativeDocument"},
                            {StatReportsTransactionTypes.ProtocolV2Reject, "StatReportProtocolV2RejectDocument"}
                        }
                }
            };

        public ICollection<string> GetCriticalTransactions(DCType dcType, IList<DocumentMatch> match)
        {
            if (match == null) throw new ArgumentNullException(nameof(match));
            if (!documentsOfTransactions.TryGetValue(dcType, out var documents))
                return new HashSet<string>();
            var classNames = new HashSet<string>(match.SelectMany(documentMatch => ClassNames(documentMatch.DocumentType)));
            return new HashSet<string>(documents.Where(pair => classNames.Contains(pair.Value)).Select(pair => pair.Key));
        }

        public ICollection<string> GetCriticalTransactions(DCType dcType) =>
            documentsOfTransactions.TryGetValue(dcType, out var documents) ? new HashSet<string>(documents.Keys) : new HashSet<string>();

        private static IEnumerable<string> ClassNames(Type type)
        {
            for (var current = type; current != null && current != typeof(object); current = current.BaseType)
                yield return current.Name;
        }
    }
}
