/*
 * Turns a request payload into body content for the given media type and returns a Result.
 */
using System.Net.Http.Headers;
using Kontur.Metrika.Results;
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.ApiClient.Serialization
{
    public interface IRequestSerializer
    {
        Result<Content> SerializePayload(object payload, MediaTypeHeaderValue contentType);
    }
}
