/*
 * Transaction type URNs for report-534 docflows, built on the "urn:transaction:" prefix. Each
 * result group has a matching receipt transaction whose URN contains "-receipt-".
 */
namespace KE.API.TransportObjects.Constants.Report534
{
	public class Report534TransactionTypes
	{
		public const string Report                      = "urn:transaction:report534-report";
		/// <summary>
		/// The URN reads "receipt-report-cu", with "receipt" before "report", so it does not follow
		/// the member name's word order.
		/// </summary>
		public const string ReportReceipt               = "urn:transaction:report534-receipt-report-cu";
		public const string DateConfirmationReceiptAbonent = "urn:transaction:report534-receipt-date-confirmation-abonent";

		public const string AcceptanceResultPositive    = "urn:transaction:report534-acceptance-result-positive";
		public const string AcceptanceResultNegative    = "urn:transaction:report534-acceptance-result-negative";
		public const string AcceptanceResultReceiptAbonent = "urn:transaction:report534-receipt-acceptance-result-abonent";

		public const string ProcessingResultOK          = "urn:transaction:report534-processing-result-ok";
		public const string ProcessingResultPrecise     = "urn:transaction:report534-processing-result-precise";
		public const string ProcessingResultReceiptAbonent = "urn:transaction:report534-receipt-processing-result-abonent";

		/// <summary>
		/// The 2-NDFL acceptance result has one transaction here, not a positive and a negative
		/// one, and its receipt constant follows on the next line.
		/// </summary>
		public const string AcceptanceResult2Ndfl           = "urn:transaction:report534-acceptance-result-2ndfl";
		public const string AcceptanceResultReceipt2NdflAbonent = "urn:transaction:report534-receipt-acceptance-result-2ndfl-abonent";

		//Общие
		public const string Error                     = "urn:transaction:error";
		/// <summary>
		/// Error and ErrorNotification have the same values as in Ion534TransactionTypes.
		/// </summary>
		public const string ErrorNotification         = "urn:transaction:error-notification";
	}
}
