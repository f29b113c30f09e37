/*
 * Recognises HTTP 407 Proxy Authentication Required. It looks for a WebException carrying an
 * HttpWebResponse, either the exception itself or one level into its InnerException; null input
 * gives false.
 */
using System;
using System.Net;

namespace KE.API.Auth.Proxy
{
    public class ProxyAuthenticationExceptionDetector : IProxyAuthenticationExceptionDetector
    {
        public bool IsDetected(Exception exception)
        {
            var webException = exception as WebException ?? exception?.InnerException as WebException;
            if (webException == null)
                return false;
            var webResponse = webException.Response as HttpWebResponse;
            return webResponse != null && webResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired;
        }
    }
}
