/*
 * Implements both the master and the plain API key client over one cluster-client sender: each
 * call builds a request with ApiKeysRequestFactory or ClientsRequestFactory and sends it with a
 * chosen strategy, the log and an optional timeout. Older resolve shapes are adapted rather than
 * sent directly: a Guid or ResolveKeyRequest becomes a ResolveKeyRequestV2, goes through the V2
 * method, and the ResolvedApiKey result is projected back to the older response type. Key creation
 * is likewise sent as client creation.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Vostok.Clusterclient.Core.Strategies;

namespace Portal.ApiKeys;

/// <summary>
///     Клиент для взаимодействия со службой ключей доступа API.
/// </summary>
internal class MasterApiKeyClient : IMasterApiKeyClient, IApiKeyClient
{
    private readonly Vostok.Logging.Abstractions.ILog log;
    private readonly IClusterClientRequestSender sender;
    private readonly ApiKeysRequestFactory factory;
    private readonly ClientSettings settings;
    private readonly IClusterClientFactory clusterClientFactory;
    private readonly ClientsRequestFactory clientRequestFactory;
    /// <summary>
    /// Created on the first read of Management and reused afterwards.
    /// </summary>
    private IManagementClient? management;

    internal MasterApiKeyClient(
        ClientSettings settings,
        IClusterClientFactory clusterClientFactory)
    {
        // Only settings is null-checked here; it is read right below for the auth provider, log,
        // default timeout and underlying cluster setup.
        this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        this.clusterClientFactory = clusterClientFactory;
        clientRequestFactory = new ClientsRequestFactory(settings.AuthProvider);
        log = settings.VostokLog;
        factory = new ApiKeysRequestFactory(this.settings.AuthProvider);
        // Responses are interpreted by the ApiKeyResolver handler; when UnderlyingClientSettings
        // is absent the ?. passes a null setup.
        sender = new ClusterClientRequestSender(clusterClientFactory,
            ServiceResponseHandlerFactory.HandlerFor(ServiceType.ApiKeyResolver),
            settings.DefaultTimeout,
            log,
            settings.UnderlyingClientSettings?.ToClusterClientSetup());
    }

    /// <inheritdoc/>
    public IManagementClient Management => management ??= new ManagementClient(settings, clusterClientFactory);
    
    /// <inheritdoc />
    public Task<OperationResult> CreateAsync(CreateApiKeyRequest request, TimeSpan? timeout = null)
    {
        // The legacy request is mapped onto client creation: the service name becomes the client
        // name, the key is sent as its string form, a new InitiatorId is generated on every call
        // and the package is fixed to default.
        var clientRequest = new CreateClientRequest
        {
            Name = request.ServiceName,
            ApiKey = new CreateKeyRequest {ApiKey = request.ApiKey.ToString()},
            Claims = request.Claims,
            InitiatorId = Guid.NewGuid(),
            Package = "default",
        };
        return sender.SendAsync(clientRequestFactory.CreateRequest(clientRequest), RequestStrategy.Sequential2, log, timeout);
    }

    /// <inheritdoc />
    public Task<OperationResult<SearchApiKeyResponse>> SearchAsync(
        SearchApiKeyRequest searchRequest, TimeSpan? timeout = default)
    {
        var request = factory.SearchRequestV1(searchRequest);
        return sender.SendAsync<SearchApiKeyResponse>(
            request, RequestStrategy.Sequential2, log, timeout);
    }

    /// <inheritdoc />
    public async Task<OperationResult<ResolveApiKeyResponse>> ResolveApiKeyAsync(Guid apiKey, TimeSpan? timeout = null)
    {
        // The Guid is turned into its hyphenated string for the V2 request; the projection keeps
        // only the client name and the claims, copied into an array.
        var resultV2 = await this.ResolveApiKeyAsync(new ResolveKeyRequestV2(apiKey.ToString()!), timeout)
            .ConfigureAwait(false);
        return resultV2.AsResult(r => new ResolveApiKeyResponse
        {
            ServiceName = r.ClientName,
            Claims = r.Claims.ToArray(),
        });
    }

    /// <inheritdoc />
    public async Task<OperationResult<ResolvedApiKeyDto>> ResolveApiKeyAsync(ResolveKeyRequest request,
        TimeSpan? timeout = default)
    {
        var resultV2 = await this.ResolveApiKeyAsync(new ResolveKeyRequestV2
        {
            ApiKey = request.ApiKey.ToString()!,
            Claims = request.Claims,
            Attributes = request.Attributes,
        }, timeout).ConfigureAwait(false);
        // ApiKey is copied from the incoming request, not from the response; the other fields come
        // from the V2 result one by one.
        return resultV2.AsResult(r => new ResolvedApiKeyDto
        {
            ApiKey = request.ApiKey,
            Status = r.Status,
            ClientId = r.ClientId,
            ClientName = r.ClientName,
            Claims = r.Claims,
            Attributes = r.Attributes,
        });
    }

    /// <inheritdoc />
    public Task<OperationResult<ResolvedApiKey>> ResolveApiKeyAsync(ResolveKeyRequestV2 request,
        TimeSpan? timeout = default) =>
        sender.SendAsync<ResolvedApiKey>(factory.ResolveKeyRequest(request), RequestStrategy.MinimalTimeFirstFireForking3,
            log, timeout);

    /// <inheritdoc />
    public Task<OperationResult<ClientInfo>> ResolveClientAsync(ResolveClientRequest request,
        TimeSpan? timeout = default) =>
        sender.SendAsync<ClientInfo>(factory.ResolveClientRequest(request), RequestStrategy.Sequential2, log, timeout);

    /// <summary>
    /// Goes through the ResolveKeyRequest overload and so through the V2 resolve, the only call
    /// here sent with MinimalTimeFirstFireForking3 instead of Sequential2, and keeps only the
    /// client name.
    /// </summary>
    async Task<OperationResult<string>> IApiKeyClient.ResolveAsync(Guid apiKey, TimeSpan? timeout) {
        var resultV2 = await ResolveApiKeyAsync(new ResolveKeyRequest(apiKey), timeout).ConfigureAwait(false);
        return resultV2.AsResult(r => r.ClientName);
    }

    async Task<OperationResult<ApiKeyInfo>> IApiKeyClient.ResolveApiKeyAsync(Guid apiKey, TimeSpan? timeout)
    {
        var resultV2 = await ResolveApiKeyAsync(new ResolveKeyRequest(apiKey), timeout).ConfigureAwait(false);
        return resultV2.AsResult(r => new ApiKeyInfo
        {
            ServiceName = r.ClientName,
            Claims = r.Claims
        });
    }
}
