/*
 * Supplies a proxy for each target URI and an authentication attempt.
 */
using System;
using System.Net;

namespace KE.API.Tools.Http
{
    public interface IWebProxyProvider
    {
        IWebProxy GetWebProxy(Uri uri);

        bool TryAuthenticate();
    }
}
