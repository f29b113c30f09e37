/*
 * Composes relative Heracles paths from constants. BasePath is heracles/v1/ and CheckStatus is
 * heracles/v1/certificates/status. BillsPath is heracles/v1/bills/, with a trailing slash so a
 * bill id can be appended.
 */
namespace Portal.ClientEx.Heracles.Requests
{
    internal class HeraclesPaths
    {
        public static string BasePath => $"{Prefix}/{ApiVersion}/";
        
        internal const string ApiVersion = "v1";
        private const string Delimeter = "/";
        private const string Prefix = "heracles";
        private const string CertificatesSegment = "certificates";
        private const string BillsSegment = "bills";
        private const string Status = "status";
        public static string CheckStatus => $"{BasePath}{CertificatesSegment}{Delimeter}{Status}";
        public static string BillsPath => $"{BasePath}{BillsSegment}{Delimeter}";
    }
}
