/*
 * Contract for turning objects into request content and response content back into typed values,
 * with both outcomes reported as Result values; the response content type may be null.
 */
using System.Net.Http.Headers;
using Kontur.Metrika.Results;
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.ApiClient.Serialization
{
    public interface IContentSerializer
    {
        public Result<Content> SerializeToRequestBody(object obj, MediaTypeHeaderValue contentType);

        public Result<T> DeserializeTo<T>(
            Content content,
            MediaTypeHeaderValue? contentType);
    }
}
