/*
 * Decides that re-authentication is needed for any WebException whose response is an
 * HttpWebResponse with a status other than 404. Other exceptions, wrapped ones and failures with
 * no response give false.
 */
using System;
using System.Net;

namespace KE.API.Auth.Tools
{
    public class AuthenticationExceptionDetector : IAuthenticationExceptionDetector
    {
        public bool NeedToAuthenticate(Exception exception)
        {
            var webException = exception as WebException;
            if (webException == null)
                return false;
            var webResponse = webException.Response as HttpWebResponse;
            if (webResponse == null)
                return false;
            if (webResponse.StatusCode == HttpStatusCode.NotFound)
                return false;
            return true;
        }
    }
}
