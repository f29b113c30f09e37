/*
 * Holds one fully configured HTTP call, produced by ApiRequestBuilder, and sends it through the
 * shared cluster client. All three public send methods go through
 * SendAndGetRawNetworkResponseAsync. The two wrapped ones then map the raw response to an
 * OperationResult and differ only in whether the caller gets the body bytes or the whole response.
 * ToString renders the method, relative URL, Accept, content type and body for diagnostics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using TelnoVik.Billy.Core.UI.ApiClientFoundation.Extensions;

using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Context;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    internal partial class ApiRequest : IRequest
    {
        public ApiRequest(HttpMethod httpMethod, string path, Guid authToken, string? accept, string? contentType,
            IReadOnlyCollection<(string key, string value)>? queryParams, byte[]? body, int timeoutMills,
            IRequestStrategy requestStrategy,
            Dictionary<string, string>      headers,
            IClusterClient                  clusterClient,
            string?                         clientVersion,
            ILog?                           log,
            bool                            enableDebugLog, IUserInfoProvider? userInfoProvider)
        {
            this.httpMethod = httpMethod;
            this.path = path;
            this.authToken = authToken;
            this.accept = accept;
            this.contentType = contentType;
            this.queryParams = queryParams;
            this.body = body;
            this.timeoutMills = timeoutMills;
            this.requestStrategy = requestStrategy;
            this.headers = headers;
            this.clusterClient = clusterClient;
            this.clientVersion = clientVersion;
            this.log = log;
            this.enableDebugLog = enableDebugLog;
            // When no provider is passed, the user identity is taken from the flowing call context
            // by CallContextUserInfoProvider.
            this.userInfoProvider = userInfoProvider ?? new CallContextUserInfoProvider();
        }

        /// <summary>
        /// Returns only the body bytes on success. On failure Value stays null and the message
        /// comes from SendAsync&lt;T&gt;.
        /// </summary>
        public Task<OperationResult<byte[]>> SendAsync()
        {
            return SendAsync(r => r.Body);
        }

        public Task<OperationResult<HttpResponse>> SendAndGetNetworkResponseAsync()
        {
            return SendAsync(r => r);
        }

        /// <summary>
        /// Returns the response whatever its status, with no success check or error mapping.
        /// </summary>
        public async Task<HttpResponse> SendAndGetRawNetworkResponseAsync()
        {
            var request = CreateRequest();
            return await GetResponseAsync(request).ConfigureAwait(false);
        }

        private async Task<OperationResult<T>> SendAsync<T>(Func<HttpResponse, T> getResult)
        {
            var response = await SendAndGetRawNetworkResponseAsync().ConfigureAwait(false);
            // Non-2xx responses become failures. A non-empty body is decoded as UTF-8 into the
            // message, and an empty one gives a fixed text, so a 404 with no body reads "No answer
            // from server. Response status code is NotFound". getResult runs only on success.
            return response.StatusCode.IsSuccess()
                       ? OperationResult<T>.Ok(getResult(response), response.StatusCode)
                       : response.Body.Length != 0
                           ? OperationResult<T>.Failure(response.StatusCode, response.Body.ToUtf8String())
                           : OperationResult<T>.Failure(response.StatusCode, $"No answer from server. Response status code is {response.StatusCode}");
        }

        private Uri BuildUriString()
        {
            // The builder starts from an empty base, so the result is a relative URI made of the
            // path and query. Query pairs are appended in insertion order, so a repeated key from
            // an array parameter appears once per value.
            var url = new RequestUrlBuilder("")
                .AppendToPath(path);
            if (queryParams != null && queryParams.Count > 0)
                foreach (var (key, value) in queryParams)
                    url.AppendToQuery(key, value);

            return url.Build();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Only Accept and a non-empty content type are printed; other headers, the auth token
            // and the timeout are left out. The body is decoded as UTF-8 even when it is binary.
            sb.AppendLine($"{httpMethod} {BuildUriString()}");
            sb.AppendLine($"Accept: {accept}");
            if (!string.IsNullOrEmpty(contentType))
                sb.AppendLine($"ContentType: {contentType}");
            if (body != null)
                sb.AppendLine(Encoding.UTF8.GetString(body));
            return sb.ToString();
        }

        private readonly HttpMethod                httpMethod;
        private readonly string                    path;
        private readonly Guid                      authToken;
        private readonly string?                   accept;
        private readonly IReadOnlyCollection<(string key, string value)>? queryParams;
        private readonly Dictionary<string, string> headers;
        private readonly IClusterClient            clusterClient;
        private readonly byte[]?                   body;
        private readonly int                       timeoutMills;
        private readonly IRequestStrategy          requestStrategy;
        private readonly string?                   contentType;
        private readonly string?                   clientVersion;
        private readonly ILog?                     log;
        private readonly bool                      enableDebugLog;
        private readonly IUserInfoProvider         userInfoProvider;
    }

    internal static class DateTimeFormatExtensions
    {
        public const string FormatString = "yyyy-MM-ddTHH:mm:ss"; // В формате ISO-8601, без ложных миллисекунд

        /// <summary>
        /// The format writes no offset or Kind, so UTC and local values with the same clock reading
        /// produce identical text.
        /// </summary>
        public static string Format(this DateTime dateTime)
        {
            return dateTime.ToString(FormatString);
        }
    }
}
