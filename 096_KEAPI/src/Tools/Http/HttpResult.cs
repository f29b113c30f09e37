/*
 * Carries a response's body data, its declared Content-Length, status code and headers; the status
 * defaults to 200 and the headers may be null.
 */
using System.Net;

using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API.Tools.Http
{
    public class HttpResult
    {
        public HttpResult(IDataWithSize data, long contentLength, int responseStatusCode = 200, WebHeaderCollection responseHeaders = null)
        {
            Data = data;
            ContentLength = contentLength;
            ResponseStatusCode = responseStatusCode;
            ResponseHeaders = responseHeaders;
        }

        public IDataWithSize Data { get; }

        public long ContentLength { get; }

        public int ResponseStatusCode { get; }

        public WebHeaderCollection ResponseHeaders { get; }
    }
}
