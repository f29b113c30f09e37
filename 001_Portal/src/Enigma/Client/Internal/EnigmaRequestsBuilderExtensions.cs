/*
 * Adds the common signature verification parameters to a request's query string.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.DataModel.Enigma.Requests;

namespace Portal.Enigma.Client.Internal
{
    internal static class EnigmaRequestsBuilderExtensions
    {
        private const string CertificateValidationLevelQueryName = "certificateValidationLevel";
        private const string VerificationTimeQueryName = "VerificationTime";

        public static RequestBuilder AddBaseVerificationParams(
            this RequestBuilder builder,
            VerifySignatureRequestBase request)
        {
			if (request.VerificationTime.HasValue)
            {
                // Written in the round-trip "O" format, which keeps full precision and the offset
                // or kind; the parameter is omitted when no time is set.
                builder = builder.AppendToQuery(VerificationTimeQueryName, request.VerificationTime.Value.ToString("O"));
            }
            // The validation level is always appended, whether or not a time was added.
            return builder.AppendToQuery(CertificateValidationLevelQueryName, request.CertificateValidationLevel);
        }
    }
}
