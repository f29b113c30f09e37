/*
 * Passes raw bytes through unchanged for byte[] and ArraySegment<byte>, whatever the content type.
 */
using System;
using System.Net.Http.Headers;
using Vostok.Clusterclient.Core.Model;
using Kontur.Metrika.Results;

namespace Kontur.Metrika.ApiClient.Serialization.Serializers
{
    public class BytesToContentSerializer : ITypesContentSerializer
    {
        public Type[] SupportedTypes { get; } = new[]
        {
            typeof(byte[]),
            typeof(ArraySegment<byte>)
        };

        /// <summary>
        /// Accepting any content type makes this serializer win for byte payloads over every
        /// generic serializer in the selector.
        /// </summary>
        public bool IsSupportedContentType(string contentType)
        {
            return true;
        }

        public Result<Content> SerializeToRequestBody(object obj, MediaTypeHeaderValue contentType)
        {
            switch (obj)
            {
                case byte[] b:
                    return new Content(b);
                // The segment's offset and count are passed on to the Content.
                case ArraySegment<byte> b:
                    return new Content(b);
                default:
                    var type = obj?.GetType().ToString() ?? "null";
                    return Result<Content>.Failed($"Type \"{type}\" is not supported");
            }
        }

        public Result<T> DeserializeTo<T>(Content content, MediaTypeHeaderValue contentType)
        {
            var type = typeof(T);
            // The double cast through object lets the generic method return the concrete value,
            // which then converts to Result<T>.
            if (type == typeof(byte[]))
                return (T) (object) content.ToArray();
            
            if (type == typeof(ArraySegment<byte>))
                return (T) (object) content.ToArraySegment();
            
            // Any other T gives a failed result instead of an exception.
            return Result<T>.Failed($"Type \"{type}\" is not supported");
        }
    }
}
