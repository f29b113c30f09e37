/*
 * URN constants naming docflow kinds and, grouped by kind, the document kinds that belong to them.
 * Docflow URNs take the form urn:docflow:<kind> and document URNs take the form
 * urn:document:<kind>-<role>, so a document URN repeats its docflow's kind as a prefix. For
 * example, the Fns534 report attachment is urn:document:fns534-report-attachment.
 */
namespace KE.API.ExternDocflowServiceV2
{
    public static class DocflowTypes
    {
        /// <summary>
        /// Seven docflow kinds are listed. DocumentTypes has groups for five of them, with none for
        /// Fns534Submission or SfrReport.
        /// </summary>
        public const string Fns534Report = "urn:docflow:fns534-report";
        public const string Fns534Ion = "urn:docflow:fns534-ion";
        public const string Fns534Submission = "urn:docflow:fns534-submission";
        public const string FssReport = "urn:docflow:fss-report";
        public const string StatReport = "urn:docflow:stat-report";
        public const string PfrReport = "urn:docflow:pfr-report";
        public const string SfrReport = "urn:docflow:sfr-report";
    }

    /// <summary>
    /// Group names match the DocflowTypes constant names, so each group's documents are easy to
    /// pair with their docflow.
    /// </summary>
    public static class DocumentTypes
    {
        public static class Fns534Ion
        {
            public const string Request = "urn:document:fns534-ion-request";
            /// <summary>
            /// Both Fns534 groups define a Warrant, each with its own URN, so a warrant from one
            /// group never equals the other.
            /// </summary>
            public const string Warrant = "urn:document:fns534-ion-warrant";
        }

        public static class Fns534Report
        {
            public const string Report = "urn:document:fns534-report";
            public const string Attachment = "urn:document:fns534-report-attachment";
            public const string AttachmentInfo = "urn:document:fns534-report-attachment-info";
            public const string Warrant = "urn:document:fns534-report-warrant";
        }

        public static class FssReport
        {
            public const string Report = "urn:document:fss-report";
            /// <summary>
            /// Fss and Stat each have a date-confirmation document and a receipt, named under their
            /// own prefixes.
            /// </summary>
            public const string ReportDateConfirmation = "urn:document:fss-report-date-confirmation";
            public const string Error = "urn:document:fss-report-error";
            public const string ErrorReceipt = "urn:document:fss-report-error-receipt";
            public const string ReportReceipt = "urn:document:fss-report-receipt";
        }

        public static class PfrReport
        {
            public const string Report = "urn:document:pfr-report";
            public const string Description = "urn:document:pfr-report-description";
            public const string Attachment = "urn:document:pfr-report-attachment";
            /// <summary>
            /// Pfr has the most document roles: report, description, attachment, acknowledgement,
            /// protocol, protocol appendix, error description and a second report version.
            /// </summary>
            public const string Acknowledgement = "urn:document:pfr-report-acknowledgement";
            public const string Protocol = "urn:document:pfr-report-protocol";
            public const string ProtocolAppendix = "urn:document:pfr-report-protocol-appendix";
            public const string ErrorDescription = "urn:document:pfr-report-error-description";
            public const string ReportV2 = "urn:document:pfr-report-report-v2";
        }

        public static class StatReport
        {
            public const string Report = "urn:document:stat-report";
            public const string Description = "urn:document:stat-report-description";
            public const string DateConfirmation = "urn:document:stat-report-date-confirmation";
            public const string Receipt = "urn:document:stat-report-receipt";

            /// <summary>
            /// Stat protocols come in a first version with positive and negative variants, and a v2
            /// that adds a third, precise variant. That gives five distinct protocol URNs to tell
            /// apart.
            /// </summary>
            public const string ProtocolPositive = "urn:document:stat-report-protocol-positive";
            public const string ProtocolNegative = "urn:document:stat-report-protocol-negative";

            public const string ProtocolV2Positive = "urn:document:stat-report-protocol-v2-positive";
            public const string ProtocolV2Negative = "urn:document:stat-report-protocol-v2-negative";
            public const string ProtocolV2Precise = "urn:document:stat-report-protocol-v2-precise";
        }
    }
}
