/*
 * Contract reading an AuthType out of a WebException.
 */
using System.Net;
using KE.API.Auth.Common;

namespace KE.API.Auth.Tools
{
    public interface IAuthTypeDetector
    {
        AuthType GetTypeFrom(WebException webException);
    }
}
