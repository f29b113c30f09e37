/*
 * Transaction-kind URNs grouped under Fss and Pfr, each in the form
 * urn:transaction:<docflow>-<event>. The class is marked obsolete, so any use of it raises a
 * compiler warning.
 */
using System;

namespace KE.API.ExternDocflowServiceV2
{
    [Obsolete("Use TelnoVik.LIT.KELite.Core.Docflows.Models.Types.TransactionType")]
    public static class TransactionTypes
    {
        public static class Fss
        {
            public const string Report = "urn:transaction:fss-report";
            public const string ReportAcceptanceResult = "urn:transaction:fss-report-acceptance-result";
            public const string ReportError = "urn:transaction:fss-report-error";
            /// <summary>
            /// Processing results come in three outcomes, negative, suppositive and positive, each
            /// with its own URN.
            /// </summary>
            public const string ReportProcessingResultNegative = "urn:transaction:fss-report-processing-result-negative";
            public const string ReportProcessingResultSuppositive = "urn:transaction:fss-report-processing-result-suppositive";
            public const string ReportProcessingResultPositive = "urn:transaction:fss-report-processing-result-positive";
        }

        public static class Pfr
        {
            public const string Report = "urn:transaction:pfr-report";
            /// <summary>
            /// The literals for ReportAcknowledgement and ReportSendError contain
            /// pfr-report-report-, although their constant names do not repeat Report. Match these
            /// strings exactly as written.
            /// </summary>
            public const string ReportAcknowledgement = "urn:transaction:pfr-report-report-acknowledgement";
            public const string ProtocolPositive = "urn:transaction:pfr-report-protocol-positive";
            public const string ProtocolNegative = "urn:transaction:pfr-report-protocol-negative";
            public const string ProtocolReceipt = "urn:transaction:pfr-report-protocol-receipt";
            /// <summary>
            /// The protocol group covers a positive and a negative outcome, a receipt, deletion of
            /// attachments and a receipt send error.
            /// </summary>
            public const string ProtocolAttachmentsDelete = "urn:transaction:pfr-report-protocol-attachments-delete";
            public const string ReportSendError = "urn:transaction:pfr-report-report-send-error";
            public const string ProtocolReceiptSendError = "urn:transaction:pfr-report-protocol-receipt-send-error";
            public const string UpfrError = "urn:transaction:pfr-report-upfr-error";
        }
    }
}
