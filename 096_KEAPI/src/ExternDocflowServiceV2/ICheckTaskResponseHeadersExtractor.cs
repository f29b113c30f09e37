/*
 * Pulls a dictionary of response headers out of an HttpResult for check tasks.
 */
using System.Collections.Generic;
using KE.API.Tools.Http;

namespace KE.API.ExternDocflowServiceV2
{
    public interface ICheckTaskResponseHeadersExtractor
    {
        IDictionary<HttpResponseHeader, string> ExtractFrom(HttpResult httpResult);
    }
}
