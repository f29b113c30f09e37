/*
 * Adapts WebLogHelper to IHttpLogger: requests are logged without headers but with the certificate
 * serial number and thumbprint when set, and responses are logged with headers and without the
 * body-format check.
 */
using System.Net;

using KE.API.Tools.Http;

using log4net;

using TelnoVik.LIT.KELite.Tools;

namespace KE.API.Tools.Http
{
    public class HttpLogger : IHttpLogger
    {
        private readonly ILog log;

        public HttpLogger(ILog log, string certSerialNumber = null)
        {
            this.log = log;
            CertSerialNumber = certSerialNumber;
        }

        public void LogRequest(WebRequest webRequest)
        {
            WebLogHelper.LogWebRequest(log, webRequest, false, CertSerialNumber, CertThumbprint);
        }

        public void LogResponse(WebResponse webResponse)
        {
            WebLogHelper.LogWebResponseWithHeaders(log, webResponse, false);
        }

        public string CertSerialNumber { get; set; }

        /// <summary>
        /// Only settable through this property; null or empty values are not logged.
        /// </summary>
        public string CertThumbprint { get; set; }
    }
}
