/*
 * Contract deciding whether an exception is a proxy authentication failure.
 */
using System;

namespace KE.API.Auth.Proxy
{
    public interface IProxyAuthenticationExceptionDetector
    {
        bool IsDetected(Exception exception);
    }
}
