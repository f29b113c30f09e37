/*
 * Converts string payloads and response bodies with the encoding given at construction, for any
 * content type.
 */
using System;
using System.Net.Http.Headers;
using System.Text;
using Vostok.Clusterclient.Core.Model;
using Kontur.Metrika.Results;

namespace Kontur.Metrika.ApiClient.Serialization.Serializers
{
    public class StringToContentSerializer : ITypesContentSerializer
    {
        private readonly Encoding encoding;

        public Type[] SupportedTypes { get; } = {typeof(string)};

        public StringToContentSerializer(Encoding encoding)
        {
            this.encoding = encoding;
        }

        /// <summary>
        /// Returning true for every content type makes a string payload always take this serializer
        /// over a generic one, even for "application/json".
        /// </summary>
        public bool IsSupportedContentType(string contentType)
        {
            return true;
        }

        public Result<Content> SerializeToRequestBody(object obj, MediaTypeHeaderValue contentType)
        {
            switch (obj)
            {
                case string s:
                    // The string is encoded as is, without JSON quoting, so "a" becomes a single
                    // byte in UTF-8.
                    return new Content(encoding.GetBytes(s));
                default:
                    var type = obj?.GetType().ToString() ?? "null";
                    return Result<Content>.Failed($"Type \"{type}\" is not supported");
            }
        }

        public Result<T> DeserializeTo<T>(Content content, MediaTypeHeaderValue contentType)
        {
            // Any other target type gives a failed result instead of an exception.
            return typeof(T) == typeof(string)
                ? (T) (object) content.ToString(encoding)
                : Result<T>.Failed($"Type \"{typeof(T)}\" is not supported");
        }
    }
}
