/*
 * A no-op serializer pair exposed as two shared instances, and the private constructor keeps
 * callers on those. Deserializing always succeeds with default(T), for example null for a class or
 * 0 for int.
 */
using System.Net.Http.Headers;
using Vostok.Clusterclient.Core.Model;
using Kontur.Metrika.Results;

namespace Kontur.Metrika.ApiClient.Serialization.Serializers
{
    public class SerializersStub : IResponseDeserializer, IRequestSerializer
    {
        public static IResponseDeserializer ResponseDeserializer = new SerializersStub();
        public static IRequestSerializer RequestSerializer = new SerializersStub();

        private SerializersStub()
        {
        }

        Result<T> IResponseDeserializer.DeserializeResponseTo<T>(Response response)
        {
            return Result<T>.Successful(default);
        }

        Result<Content> IRequestSerializer.SerializePayload(object payload, MediaTypeHeaderValue contentType)
        {
            // Returns the default value of Result<Content> without building any body.
            return default;
        }
    }
}
