/*
 * Shared URN prefixes used by document, transaction and protocol type identifiers.
 */
namespace KE.API.TransportObjects.Constants
{
	internal class ExternUrnPrefixes
	{
		internal const string DocumentUrnPrefix       = "urn:document:";
		internal const string TransactionTypeUrnPrefix = "urn:transaction:";
		internal const string ProtocolUrnPrefix       = "urn:protocol:";
	}
}
