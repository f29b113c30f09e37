/*
 * URN transaction type strings for stat report docflows, in the form urn:transaction:statreport-*.
 * They are const and are compiled into callers, so changing a value needs a rebuild of every
 * caller.
 */
namespace KE.API.TransportObjects.Constants.StatReports
{
    public static class StatReportsTransactionTypes
    {
        public const string Report = "urn:transaction:statreport-report";
        /// <summary>
        /// The value ends in receipt-report-cu, which its name does not show.
        /// </summary>
        public const string ReportReceipt = "urn:transaction:statreport-receipt-report-cu";
        public const string ProtocolPositive = "urn:transaction:statreport-protocol-positive";
        public const string ProtocolNegative = "urn:transaction:statreport-protocol-negative";
        public const string ProtocolReceipt = "urn:transaction:statreport-protocol-receipt";

        /// <summary>
        /// The v2 set has Precise, Receipt and Reject, while the first protocol set has only
        /// Positive, Negative and Receipt.
        /// </summary>
        public const string ProtocolV2Positive = "urn:transaction:statreport-protocol-v2-positive";
        public const string ProtocolV2Negative = "urn:transaction:statreport-protocol-v2-negative";
        public const string ProtocolV2Precise = "urn:transaction:statreport-protocol-v2-precise";
        public const string ProtocolV2Receipt = "urn:transaction:statreport-protocol-v2-receipt";
        public const string ProtocolV2Reject = "urn:transaction:statreport-protocol-v2-reject";
    }
}
