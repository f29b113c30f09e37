/*
 * Helpers that set a request body or header only when there is a value, and that serialize an
 * object as a UTF-8 JSON body with a matching Content-Type header.
 */
using System.Text;
using Portal.ClientEx.Common.ClusterClient;

namespace Portal.Common
{
    internal static class RequestBuilderExtensions
    {
        public static RequestBuilder SetBody<T>(this RequestBuilder builder, T entity)
        {
            // The charset comes from the encoding's body name, so the header is the JSON content
            // type followed by "; charset=utf-8".
            builder.AppendHeader("Content-Type", $"{ContentTypeNames.Json}; charset={Encoding.UTF8.BodyName}");
            return builder.SetBody(JsonSerializer.Instance.Serialize(entity), Encoding.UTF8);
        }

        public static RequestBuilder SetBodyIfNotNullOrEmpty(this RequestBuilder builder, string value)
        {
            return string.IsNullOrEmpty(value) ? builder : builder.SetBody(value, Encoding.UTF8);
        }
        
        public static RequestBuilder SetBodyIfNotNullOrEmpty(this RequestBuilder builder, byte[] value)
        {
            // Only null is skipped here; an empty array is still set as the body, unlike in the
            // string overload.
            return value == null ? builder : builder.SetBody(value);
        }

        public static RequestBuilder SetHeaderIfNotNullOrEmpty(this RequestBuilder builder, string name, string value)
        {
            return string.IsNullOrEmpty(value)
                ? builder
                : builder.AppendHeader(name, value);
        }
    }
}
