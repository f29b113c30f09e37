/*
 * Decides which System.Net.WebProxy, if any, outbound requests should use. The host-aware Get
 * reads the bypass-host list from the repository through the in-memory cache and otherwise defers
 * to the parameterless Get, which builds the proxy from configuration. Both return null when
 * IsEnabled is false.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Backyard.Data;
using Backyard.Data.Extensions;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.WebProxy.Configuration;
using TelnoVik.Talk.WebProxy.Entities;

namespace TelnoVik.Talk.WebProxy.Services;

using WebProxy = System.Net.WebProxy;

public class WebProxyService : IWebProxyService
{
    public WebProxyService(IRepository<WebProxyBypassHost> repository, WebProxyConfiguration configuration, ITalkInMemoryCache cache, ILogger<WebProxyService> logger)
    {
        _repository = repository;
        _configuration = configuration;
        _cache = cache;
        _logger = logger;
    }

    public async Task<WebProxy?> Get(string host)
    {
        if (!_configuration.IsEnabled)
            return null;

        // Each host gets its own cache entry, but every entry holds the full set of bypass hosts
        // loaded from the repository, kept for five minutes.
        var hosts = await _cache.GetOrCreate(GetCacheKey(host), async token => (await _repository.GetAll().ToListAsync(token)).Select(h => h.Host).ToHashSet(), _cacheTtl);
        // The match is exact and case-sensitive: if "intranet" is listed, Get("intranet") returns
        // null while Get("Intranet") gets the proxy.
        return hosts.Contains(host) ? null : Get();
    }

    public WebProxy? Get()
    {
        if (!_configuration.IsEnabled)
            return null;

        // A null, empty or relative ProxyUrl fails TryCreate and falls through to the error log.
        if (Uri.TryCreate(_configuration.ProxyUrl, UriKind.Absolute, out var proxyUrl))
            return Create(proxyUrl);

        _logger.LogError("Настройка WebProxy:IsEnabled включена, но адрес прокси-сервиса указан неверно");
        return null;
    }

    private static string GetCacheKey(string host)
        => $"web.proxy.{host}";

    private WebProxy Create(Uri proxyUrl)
        => new()
        {
            BypassProxyOnLocal = true,
            Address = proxyUrl,
            UseDefaultCredentials = true,
            Credentials = new NetworkCredential(_configuration.Login, _configuration.Password)
        };

    private readonly IRepository<WebProxyBypassHost> _repository;
    private readonly WebProxyConfiguration _configuration;
    private readonly ITalkInMemoryCache _cache;
    private readonly ILogger<WebProxyService> _logger;
    private readonly TimeSpan _cacheTtl = TimeSpan.FromMinutes(5);
}
