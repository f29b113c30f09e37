/*
 * Rebuilds a cluster client Response from an HttpResponseMessage, its separately read content
 * headers and its body bytes.
 */
using System.Net;
using System.Net.Http.Headers;
using Vostok.Clusterclient.Core.Model;

namespace Kontur.Metrika.Api.Producer.Transport
{
    internal class ResponseConverter
    {
        public Response Convert(
            System.Net.Http.HttpResponseMessage response,
            HttpContentHeaders contentHeaders,
            byte[] content)
        {
            return new Response(
                ConvertCode(response.StatusCode),
                ConvertBody(content),
                ConvertHeaders(contentHeaders, response.Headers));
        }

        /// <summary>
        /// Direct cast keeps the number, e.g. 404 becomes ResponseCode 404, including codes with no
        /// named member.
        /// </summary>
        private static ResponseCode ConvertCode(HttpStatusCode code) => (ResponseCode)code;

        private static Content ConvertBody(byte[] content) =>
            content.Length != 0 ? new Content(content, 0, content.Length) : Content.Empty;

        private static Headers ConvertHeaders(HttpContentHeaders contentHeaders, HttpResponseHeaders headers)
        {
            // Set returns a new Headers, hence the reassignment. Response headers come after
            // content headers, so a shared name keeps the response header's value.
            var result = Headers.Empty;

            foreach (var header in contentHeaders)
                result = result.Set(header.Key, JoinHeaderValues(header.Value));

            foreach (var header in headers)
                result = result.Set(header.Key, JoinHeaderValues(header.Value));

            return result;
        }

        private static string JoinHeaderValues(System.Collections.Generic.IEnumerable<string> value)
        {
            // Several values join with commas, e.g. gzip and br become "gzip,br".
            return value != null ? string.Join(",", value) : null;
        }
    }
}
