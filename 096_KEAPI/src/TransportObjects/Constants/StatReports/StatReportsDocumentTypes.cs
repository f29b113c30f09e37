/*
 * URN document type strings for stat report docflows, in the form urn:document:statreport-*. The
 * values are const, so they are compiled into every assembly that uses them, and a changed value
 * only takes effect once those assemblies are rebuilt.
 */
namespace KE.API.TransportObjects.Constants.StatReports
{
    public static class StatReportsDocumentTypes
    {
        public const string Report = "urn:document:statreport-report";
        public const string ReportDescription = "urn:document:statreport-description";

        // statreport
        public const string DateConfirmation = "urn:document:statreport-date-confirmation";
        /// <summary>
        /// Member names and values differ in places, so match on the string: Receipt is
        /// statreport-receipt.
        /// </summary>
        public const string Receipt = "urn:document:statreport-receipt";
        public const string ProtocolPositive = "urn:document:statreport-protocol-positive";
        public const string ProtocolNegative = "urn:document:statreport-protocol-negative";

        /// <summary>
        /// The v2 protocol set adds Precise and Reject, which the first protocol set lacks.
        /// </summary>
        public const string ProtocolV2Positive = "urn:document:statreport-protocol-v2-positive";
        public const string ProtocolV2Negative = "urn:document:statreport-protocol-v2-negative";
        public const string ProtocolV2Precise = "urn:document:statreport-protocol-v2-precise";
        public const string ProtocolV2Reject = "urn:document:statreport-protocol-v2-reject";
    }
}
