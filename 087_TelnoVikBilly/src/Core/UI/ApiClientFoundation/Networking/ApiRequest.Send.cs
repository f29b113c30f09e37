using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Model;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    internal partial class ApiRequest
    {
        /// <summary>
        /// The cluster client request: method, relative url with the query, Accept and Content-Type,
        /// the auth token, client version, user and the caller's headers, and the body if set.
        /// </summary>
        private Request CreateRequest()
        {
            var request = new Request(httpMethod.Method.ToUpperInvariant(), BuildUriString());
            if (!string.IsNullOrEmpty(accept))
                request = request.WithAcceptHeader(accept);
            request = request.WithHeader("Authorization", authToken.ToString());
            if (!string.IsNullOrEmpty(clientVersion))
                request = request.WithHeader("X-Client-Version", clientVersion);
            var user = userInfoProvider.Get();
            if (!string.IsNullOrEmpty(user))
                request = request.WithHeader("X-User-Info", user);
            foreach (var (name, value) in headers)
                request = request.WithHeader(name, value);
            if (body != null)
            {
                request = request.WithContent(body);
                if (!string.IsNullOrEmpty(contentType))
                    request = request.WithContentTypeHeader(contentType);
            }
            return request;
        }

        /// <summary>
        /// Sends through the cluster client with this request's timeout and strategy. A result with no
        /// response (no replicas, time out, error) comes back with the cluster client's status code and
        /// an empty body, so callers see a failure, not an exception.
        /// </summary>
        private async Task<HttpResponse> GetResponseAsync(Request request)
        {
            if (enableDebugLog)
                log?.Debug(ToString());
            var result = await clusterClient.SendAsync(request, TimeSpan.FromMilliseconds(timeoutMills), requestStrategy).ConfigureAwait(false);
            var response = result.Response ?? new Response(ResponseCode.Unknown);
            var responseHeaders = new WebHeaderCollection();
            if (response.Headers != null)
                foreach (var header in response.Headers)
                    responseHeaders.Add(header.Name, header.Value);
            return new HttpResponse
                   {
                       Body = response.Content?.ToArray() ?? Array.Empty<byte>(),
                       StatusCode = (HttpStatusCode)(int)response.Code,
                       Headers = responseHeaders,
                   };
        }
    }
}
