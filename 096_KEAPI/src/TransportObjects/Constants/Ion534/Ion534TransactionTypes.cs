/*
 * Transaction type URNs for ION-534 docflows, each built on the "urn:transaction:" prefix.
 * ExternIon534Docflow names IonRequest as the transaction that holds the date confirmation.
 */
namespace KE.API.TransportObjects.Constants.Ion534
{
	public class Ion534TransactionTypes
	{
		public const string IonRequest                  = "urn:transaction:ion534-request";
		public const string IonReceiptDateConfirmationAbonent = "urn:transaction:ion534-receipt-date-confirmation-abonent";
		/// <summary>
		/// The URN reads "receipt-request-cu", in a different word order from the member name, so
		/// code must use this constant and not a string built from the name.
		/// </summary>
		public const string IonRequestReceipt           = "urn:transaction:ion534-receipt-request-cu";

		public const string IonAcceptanceResultPositive = "urn:transaction:ion534-acceptance-result-positive";
		public const string IonAcceptanceResultNegative = "urn:transaction:ion534-acceptance-result-negative";
		public const string IonReceiptAcceptanceResultAbonent = "urn:transaction:ion534-receipt-acceptance-result-abonent";

		public const string IonResponse                 = "urn:transaction:ion534-response";
		public const string IonReceiptResponseAbonent   = "urn:transaction:ion534-receipt-response-abonent";

		//Общие
		public const string Error                       = "urn:transaction:error";
		/// <summary>
		/// Error and ErrorNotification have the same values as in Report534TransactionTypes, so
		/// they do not identify which flow they came from.
		/// </summary>
		public const string ErrorNotification           = "urn:transaction:error-notification";
	}
}
