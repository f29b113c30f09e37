/*
 * Holds the transaction type URN for the FSS-4 report docflow.
 */
namespace KE.API.TransportObjects.Constants.Fss
{
	public class Fss4ReportsTransactionTypes
	{
		public const string Report            = "urn:transaction:fss-4-report";
	}
}
