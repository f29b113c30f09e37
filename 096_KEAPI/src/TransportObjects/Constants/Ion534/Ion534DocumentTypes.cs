/*
 * Document type URNs for ION-534 docflows, each built on the "urn:document:" prefix.
 */
namespace KE.API.TransportObjects.Constants.Ion534
{
	public class Ion534DocumentTypes
	{
		public const string Request                 = "urn:document:ion534-request";
		public const string DateConfirmation        = "urn:document:ion534-date-confirmation";
		public const string Warrant                 = "urn:document:ion534-warrant";
		public const string Receipt                 = "urn:document:ion534-receipt";

		public const string AcceptanceResultPositive = "urn:document:ion534-acceptance-result-positive";
		public const string AcceptanceResultNegative = "urn:document:ion534-acceptance-result-negative";

		public const string Response                = "urn:document:ion534-response";

		//Общие
		public const string Error				          = "urn:document:error";
		/// <summary>
		/// Like Error above, this value has no ion534 part and equals the one in
		/// Report534DocumentTypes, so it does not identify which flow it came from.
		/// </summary>
		public const string ErrorNotification             = "urn:document:error-notification";
	}
}
