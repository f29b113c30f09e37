/*
 * Holds one fully built HTTP request and sends it through a cluster client. The request includes
 * its method, path, query, body, headers, timeout and request strategy. The send methods differ
 * only in what they return: the body bytes, the whole response wrapped in an ApiResult, or the raw
 * response with no status handling. ToString writes the request out as readable text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Modules;
using Vostok.Context;
using Vostok.Logging.Abstractions;
using Vostok.Tracing.Abstractions;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Strategies;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Extensions;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

internal partial class NetworkRequest : NetworkRequestBuilderBase
{
    public Task<ApiResult<byte[]>> SendAsync() => SendAsync(r => r.Body);
    public Task<ApiResult<NetworkResponse>> SendAndGetNetworkResponseAsync() => SendAsync(r => r);

    /// <summary>
    /// Returns the response whatever its status, so callers of this method must check the code
    /// themselves.
    /// </summary>
    public async Task<NetworkResponse> SendAndGetRawNetworkResponseAsync() =>
        await GetResponseAsync(CreateRequest()).ConfigureAwait(false);

    /// <summary>
    /// A 2xx response goes through getResult. Any other status becomes a failure whose message is
    /// the body decoded as UTF-8, or a fixed "No answer from server" text with the status when the
    /// body is empty. Value is left at its default in both failure cases.
    /// </summary>
    private async Task<ApiResult<T>> SendAsync<T>(Func<NetworkResponse, T> getResult)
    {
        var response = await SendAndGetRawNetworkResponseAsync().ConfigureAwait(false);
        return response.StatusCode.IsSuccess()
                   ? ApiResult<T>.Ok(getResult(response), response.StatusCode)
                   : response.Body.Length > 0
                       ? ApiResult<T>.Failure(response.StatusCode, response.Body.ToUtf8String())
                       : ApiResult<T>.Failure(response.StatusCode, $"No answer from server. Response status code is {response.StatusCode}");
    }

    /// <summary>
    /// Appends query parameters in collection order; a null or empty collection yields only the
    /// path.
    /// </summary>
    private Uri BuildUriString()
    {
        var requestUrlBuilder = new RequestUrlBuilder().AppendToPath(path);
        if (queryParams != null && queryParams.Count > 0)
            foreach (var (key, value) in queryParams)
                requestUrlBuilder = requestUrlBuilder.AppendToQuery(key, value);
        return requestUrlBuilder.Build();
    }

    #region Dump

    /// <summary>
    /// Writes the method and full URI, the Accept value, ContentType only when it is set, and then
    /// the body decoded as UTF-8. Headers and the auth token are left out.
    /// </summary>
    public override string ToString()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"{httpMethod} {BuildUriString()}");
        sb.AppendLine($"Accept: {accept}");
        if (!string.IsNullOrEmpty(contentType))
            sb.AppendLine($"ContentType: {contentType}");
        if (body != null)
            sb.AppendLine(Encoding.UTF8.GetString(body));
        return sb.ToString();
    }

    #endregion

    #region ctor

    /// <summary>
    /// A null userInfoProvider is replaced by DefaultUserInfoProvider, so that field is never null
    /// after construction.
    /// </summary>
    public NetworkRequest(HttpMethod httpMethod, string path, Guid authToken, string accept, string contentType,
                               IReadOnlyCollection<(string name, string value)> queryParams, byte[] body, int timeoutMills,
                               IRequestStrategy requestStrategy, Dictionary<string, string> headers, IClusterClient clusterClient,
                               string clientVersion, ILog log, bool enableDebugLog, IUserInfoProvider? userInfoProvider)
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
        this.userInfoProvider = userInfoProvider ?? new DefaultUserInfoProvider();
    }

    private readonly HttpMethod httpMethod;

    private readonly string path;
    private readonly Guid authToken;
    private readonly string accept;
    private readonly string contentType;
    private readonly IReadOnlyCollection<(string name, string value)> queryParams;
    private readonly byte[] body;
    private readonly int timeoutMills;
    private readonly IRequestStrategy requestStrategy;
    private readonly Dictionary<string, string> headers;

    private readonly IClusterClient clusterClient;

    private readonly string clientVersion;
    private readonly ILog log;
    private readonly bool enableDebugLog;
    private readonly IUserInfoProvider userInfoProvider;

    #endregion
}
