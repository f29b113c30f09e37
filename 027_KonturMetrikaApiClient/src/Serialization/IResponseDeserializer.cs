/*
 * Reads a whole Response into a typed Result; ApiResponse uses it for payloads and error bodies.
 */
using Kontur.Metrika.Results;
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.ApiClient.Serialization
{
    public interface IResponseDeserializer
    {
        Result<T> DeserializeResponseTo<T>(Response response);
    }
}
