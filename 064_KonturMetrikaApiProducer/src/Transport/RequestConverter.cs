/*
 * Turns a cluster client Request into an HttpRequestMessage. The method is mapped by name, headers
 * are copied without validation, and the body becomes a ByteArrayContent that carries the
 * Content-Type and Content-Range headers, since HttpClient keeps those on the content rather than
 * on the request.
 */
using System.Net.Http;
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.Api.Producer.Transport
{
    internal class RequestConverter
    {
        public HttpRequestMessage Convert(Request request)
        {
            var requestMessage = new HttpRequestMessage(ConvertMethod(request.Method), request.Url);

            ConvertHeaders(request.Headers, requestMessage.Headers);
            requestMessage.Content = ConvertBody(request.Content, request.Headers);

            return requestMessage;
        }

        /// <summary>
        /// Patch is built from its name; any other unmatched string becomes a method named Unknown
        /// rather than throwing.
        /// </summary>
        private static HttpMethod ConvertMethod(string method)
        {
            switch (method)
            {
                case RequestMethods.Head:
                    return HttpMethod.Head;
                case RequestMethods.Get:
                    return HttpMethod.Get;
                case RequestMethods.Post:
                    return HttpMethod.Post;
                case RequestMethods.Put:
                    return HttpMethod.Put;
                case RequestMethods.Patch:
                    return new HttpMethod(RequestMethods.Patch);
                case RequestMethods.Delete:
                    return HttpMethod.Delete;
                case RequestMethods.Trace:
                    return HttpMethod.Trace;
                case RequestMethods.Options:
                    return HttpMethod.Options;
                default:
                    return new HttpMethod("Unknown");
            }
        }

        /// <summary>
        /// TryAddWithoutValidation returns false instead of throwing for a header that belongs on
        /// the content, so content headers are dropped here and set in ConvertBody instead.
        /// </summary>
        private static void ConvertHeaders(Headers headers, System.Net.Http.Headers.HttpRequestHeaders httpRequestHeaders)
        {
            if (headers is null)
                return;

            foreach (var header in headers)
                httpRequestHeaders.TryAddWithoutValidation(header.Name, header.Value);
        }

        /// <summary>
        /// Returns null only when there is no body and neither content header is present. A request
        /// with no body but a Content-Type of application/json gets an empty byte array body
        /// carrying that type. Parse throws FormatException on a malformed header value.
        /// </summary>
        private static ByteArrayContent ConvertBody(Content body, Headers headers)
        {
            var contentType = headers?.ContentType;
            var contentRange = headers?.ContentRange;

            if (body is null && contentType is null && contentRange is null)
                return null;

            // Offset and Length select the used slice of the body's buffer.
            var converted = body is null
                ? new ByteArrayContent(new byte[0])
                : new ByteArrayContent(body.Buffer, body.Offset, body.Length);

            if (contentType != null)
                converted.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(contentType);

            if (contentRange != null)
                converted.Headers.ContentRange = System.Net.Http.Headers.ContentRangeHeaderValue.Parse(contentRange);

            return converted;
        }
    }
}
