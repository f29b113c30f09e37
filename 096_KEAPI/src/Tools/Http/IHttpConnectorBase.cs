/*
 * Declares the low-level HTTP contract: build an HttpWebRequest for a URI, with an optional body
 * and an optional callback to adjust it, then invoke it or fetch a logged response. A settable
 * proxy provider is part of the contract.
 */
using System;
using System.Net;

namespace KE.API.Tools.Http
{
    public interface IHttpConnectorBase
    {
        HttpResult Invoke(
            Uri uri,
            byte[] requestData = null,
            Action<HttpWebRequest> changeHttpWebRequest = null);

        HttpWebRequest CreateRequest(
            Uri uri,
            byte[] requestData = null,
            Action<HttpWebRequest> changeHttpWebRequest = null);

        WebResponse GetLoggedResponse(HttpWebRequest httpWebRequest);

        IWebProxyProvider WebProxyProvider { get; set; }
    }
}
