/*
 * Serializes request payloads and deserializes responses through a serializer selector built once
 * from a builder. Build runs the caller's configuration on a fresh builder and then builds the
 * selector from it. GetDefault registers only the JSON serializer. Both directions look up the
 * serializer by type and bare media type. A missing serializer or a bad header comes back as a
 * failed result rather than an exception.
 */
using System;
using System.Net.Http.Headers;
using Vostok.Clusterclient.Core.Model;
using Vostok.Logging.Abstractions;
using Kontur.Metrika.ApiClient.Serialization.Serializers;
using Kontur.Metrika.Results;

namespace Kontur.Metrika.ApiClient.Serialization
{
    public class ExchangeProtocol : IResponseDeserializer, IRequestSerializer
    {
        public static ExchangeProtocol GetDefault(ILog log)
        {
            return Build(x => x.AddSerializer(new JsonContentSerializer(log)));
        }

        public static ExchangeProtocol Build(Action<IExchangeProtocolBuilder> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            var builder = new ExchangeProtocolBuilder();
            action(builder);
            return new ExchangeProtocol(builder.BuildContentSerializerSelector());
        }

        internal ExchangeProtocol(IContentSerializerSelector contentSerializerSelector)
        {
            this.contentSerializerSelector = contentSerializerSelector;
        }

        public Result<T> DeserializeResponseTo<T>(Response response)
        {
            // A response without a Content-Type header fails instead of guessing a format.
            var contentTypeHeader = response.Headers.ContentType;
            if (contentTypeHeader == null)
                return Result<T>.Failed("Content type is not specified");

            if (!MediaTypeHeaderValue.TryParse(contentTypeHeader, out var mediaType))
                return Result<T>.Failed($"Content type \"{contentTypeHeader}\" is invalid");

            // Lookup uses the bare media type, while the serializer gets the full parsed value, so
            // "application/json; charset=utf-8" is looked up as "application/json".
            var serializer = contentSerializerSelector.FindSerializer(typeof(T), mediaType.MediaType);
            return serializer != null
                ? serializer.DeserializeTo<T>(response.Content, mediaType)
                : Result<T>.Failed($"Client can't deserialize response with content-type  \"{contentTypeHeader}\" to \"{typeof(T)}\"");
        }

        public Result<Content> SerializePayload(object payload, MediaTypeHeaderValue contentType)
        {
            if (contentType == null)
                throw new ArgumentNullException(nameof(contentType));
            // A null payload yields a shared zero-length body without consulting any serializer.
            if (payload == null)
                return EmptyContent;
            
            // The runtime type decides, so a payload passed as object still finds its
            // type-specific serializer.
            var serializer = contentSerializerSelector.FindSerializer(payload.GetType(), contentType.MediaType);
            return serializer != null
                ? serializer.SerializeToRequestBody(payload, contentType)
                : Result<Content>.Failed($"Client can't serialize type \"{payload}\" for content-type \"{contentType}\"");
        }

        private static readonly Content EmptyContent = new Content(new byte[0]);

        private readonly IContentSerializerSelector contentSerializerSelector;
    }
}
