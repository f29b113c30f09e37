using System;
using System.Net;

namespace KE.API.Tools.Http
{
    /// <summary>
    /// The system's proxy: requests keep the default proxy, which the proxy's authentication is given to once.
    /// </summary>
    public class WebProxyProvider : IWebProxyProvider
    {
        public IWebProxy GetWebProxy(Uri uri)
        {
            var proxy = WebRequest.DefaultWebProxy;
            if (proxy == null || proxy.IsBypassed(uri))
                return null;
            return proxy;
        }

        /// <summary>
        /// Gives the default proxy the current user's credentials; false once that was done, so the caller stops retrying.
        /// </summary>
        public bool TryAuthenticate()
        {
            var proxy = WebRequest.DefaultWebProxy;
            if (proxy == null || proxy.Credentials != null)
                return false;
            proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
            return true;
        }
    }
}
