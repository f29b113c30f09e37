/*
 * Contract deciding from an exception whether authentication is needed.
 */
using System;

namespace KE.API.Auth.Tools
{
    public interface IAuthenticationExceptionDetector
    {
        bool NeedToAuthenticate(Exception exception);
    }
}
