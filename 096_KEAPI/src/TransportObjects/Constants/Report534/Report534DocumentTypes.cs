/*
 * Document type URNs for report-534 docflows, built on the "urn:document:" prefix. They cover the
 * report and its attachment, warrant and date confirmation, acceptance and processing results,
 * receipt, and the 2-NDFL protocol and registry.
 */
namespace KE.API.TransportObjects.Constants.Report534
{
	public class Report534DocumentTypes
	{
		public const string Report                      = "urn:document:report534-report";
		public const string ReportAttachment            = "urn:document:report534-report-attachment";
		/// <summary>
		/// This value has no "-report" part: it is report534-description, not
		/// report534-report-description.
		/// </summary>
		public const string ReportDescription           = "urn:document:report534-description";
		public const string Warrant                     = "urn:document:report534-warrant";
		public const string DateConfirmation            = "urn:document:report534-date-confirmation";
		
		public const string AcceptanceResultPositive    = "urn:document:report534-acceptance-result-positive";
		public const string AcceptanceResultNegative    = "urn:document:report534-acceptance-result-negative";

		public const string ProcessingResultOK          = "urn:document:report534-processing-result-ok";
		public const string ProcessingResultPrecise     = "urn:document:report534-processing-result-precise";

		public const string Receipt                     = "urn:document:report534-receipt";

		public const string AcceptanceResult2NdflProtocol   = "urn:document:report534-acceptance-result-2ndfl-protocol";
		public const string AcceptanceResult2NdflRegistry   = "urn:document:report534-acceptance-result-2ndfl-registry";

		//Общие
		public const string Error				          = "urn:document:error";
		/// <summary>
		/// Error and ErrorNotification have the same values as in Ion534DocumentTypes, so they do
		/// not identify which flow they came from.
		/// </summary>
		public const string ErrorNotification             = "urn:document:error-notification";
	}
}
