/*
 * Sends scope requests to the API keys service: ScopesRequestFactory builds each request, and one
 * ClusterClientRequestSender, set up from the client settings with the ApiKeyResolver response
 * handler, sends it with the caller's optional timeout. Reads (get, batch get and search) use the
 * Forking2 strategy, while create, patch and delete use Sequential2.
 */
using System;
using System.Threading.Tasks;
using Portal.ApiKeys.Responses;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Vostok.Clusterclient.Core.Strategies;

namespace Portal.ApiKeys;

/// <summary>
///     Клиент для взаимодействия со скоупами
/// </summary>
internal class ScopesClient : IScopesClient
{
    private readonly Vostok.Logging.Abstractions.ILog log;

    private readonly ScopesRequestFactory factory;
    /// <summary>
    /// Held as the concrete sender type, while MasterApiKeyClient holds the
    /// IClusterClientRequestSender interface.
    /// </summary>
    private readonly ClusterClientRequestSender sender;

    public ScopesClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
    {
        log = settings.VostokLog;
        factory = new ScopesRequestFactory(settings.AuthProvider);
        // Built the same way as the sender in MasterApiKeyClient, so scope calls share its default
        // timeout, log and optional underlying cluster setup.
        sender = new ClusterClientRequestSender(
            clusterClientFactory,
            ServiceResponseHandlerFactory.HandlerFor(ServiceType.ApiKeyResolver),
            settings.DefaultTimeout,
            log,
            settings.UnderlyingClientSettings?.ToClusterClientSetup());
    }

    /// <inheritdoc />
    public Task<OperationResult> CreateAsync(CreateScopeRequest request, TimeSpan? timeout = default) =>
        sender.SendAsync(factory.CreateRequest(request), Strategy.Sequential2, log, timeout);

    /// <inheritdoc />
    public Task<OperationResult<ScopeDto>> GetAsync(GetScopeRequest request, TimeSpan? timeout = default) =>
        sender.SendAsync<ScopeDto>(factory.GetRequest(request), Strategy.Forking2, log, timeout);

    /// <inheritdoc />
    public Task<OperationResult> PatchAsync(PatchScopeRequest request, TimeSpan? timeout = default) =>
        sender.SendAsync(factory.PatchRequest(request), Strategy.Sequential2, log, timeout);

    /// <inheritdoc />
    public Task<OperationResult> DeleteAsync(DeleteScopeRequest request, TimeSpan? timeout = default) =>
        sender.SendAsync(factory.DeleteRequest(request), Strategy.Sequential2, log, timeout);

    /// <inheritdoc />
    public Task<OperationResult<SearchResponse<ScopeDto>>> GetBatchAsync(GetScopeBatchRequest request,
        TimeSpan? timeout = default) =>
        sender.SendAsync<SearchResponse<ScopeDto>>(factory.GetBatchRequest(request), Strategy.Forking2, log, timeout);

    /// <inheritdoc />
    public Task<OperationResult<SearchResponse<ScopeDto>>> SearchAsync(SearchScopesRequest request,
        TimeSpan? timeout = default) =>
        sender.SendAsync<SearchResponse<ScopeDto>>(factory.SearchRequest(request), Strategy.Forking2, log, timeout);
}
