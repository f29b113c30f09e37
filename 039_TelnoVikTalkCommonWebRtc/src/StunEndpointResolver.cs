/*
 * Supplies the public IPv4 address learned from a STUN server, or the caller's fallback when no
 * server is configured. The first call waits for a STUN query. Later calls answer from the cached
 * address. Once ten minutes have passed since the last query, a call also starts a refresh in the
 * background without waiting for it.
 */
using System.Net;

using Microsoft.Extensions.Logging;

using SIPSorcery.Net;

using TelnoVik.Talk.Common.WebRtc.Configuration;

namespace TelnoVik.Talk.Common.WebRtc;

public class StunEndpointResolver : INetworkEndpointResolver
{
    public StunEndpointResolver(StunConfiguration stunConfiguration, ILogger<StunEndpointResolver> logger)
    {
        _stunConfiguration = stunConfiguration;
        _logger = logger;
    }

    public async ValueTask<string> ResolveIpOrHostNameEndpoint(string fallbackIpOrHostName)
    {
        if (!string.IsNullOrEmpty(_stunConfiguration.StunServer))
        {
            // A failed query leaves the cache null, so the caller gets the fallback and the next
            // call queries again and waits.
            if (_lastValueFromStun == null)
            {
                await UpdateEndPointFromStun();
                return _lastValueFromStun?.ToString() ?? fallbackIpOrHostName;
            }

            if (DateTime.UtcNow > _lastStunRequest.Add(_requestInterval))
            {
                // The refresh is not awaited, so this call still returns the old address; the new
                // one is served from a later call on.
                _ = UpdateEndPointFromStun();
                return _lastValueFromStun.ToString();
            }

            return _lastValueFromStun.ToString();
        }

        return fallbackIpOrHostName;
    }

    private async Task UpdateEndPointFromStun()
    {
        // Stamped before the query, so a slow or failed refresh is not retried until another ten
        // minutes pass.
        _lastStunRequest = DateTime.UtcNow;
        // 3478 is the standard STUN port, used when none is configured.
        var response = await STUNClient.GetPublicIPEndPointAsync(_stunConfiguration.StunServer!, _stunConfiguration.StunPort ?? 3478, 1500);
        if (response != null)
        {
            _logger.LogInformation("Вернули интерфейс от stun: {address}", response.Address.MapToIPv4().ToString());
            // Cached as IPv4, so an IPv4-mapped IPv6 reply becomes a plain IPv4 address.
            _lastValueFromStun = response.Address.MapToIPv4();
        }
    }

    private readonly ILogger<StunEndpointResolver> _logger;
    private readonly StunConfiguration _stunConfiguration;
    private readonly TimeSpan _requestInterval = TimeSpan.FromMinutes(10);
    private IPAddress? _lastValueFromStun;
    private DateTime _lastStunRequest;
}
