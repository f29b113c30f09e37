/*
 * Sends request parameters and an optional body relative to a root URI.
 */
using System;

namespace KE.API.Tools.Http
{
    public interface IHttpConnectorInvoker
    {
        HttpResult Invoke(IHttpRequestParams httpRequestParams, byte[] body = null);
        Uri RootUri { get; }
    }
}
