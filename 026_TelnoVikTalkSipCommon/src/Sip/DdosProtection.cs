/*
 * Admits or rejects requests by source address. It counts requests per address and, once a count
 * passes MaxRequestForBan, bans that address for DdosBlackListPeriodInMinutes. Addresses from the
 * configured IP list, and those added at runtime through AddEndpointWhiteList, skip both counting
 * and bans. A long-running background loop swaps in an empty counter every EnsurePeriodInMinutes
 * until Dispose sets the disposed flag, so each count covers one window. When configuration
 * disables protection, the loop never starts, Validate always returns true and
 * AddEndpointWhiteList does nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SIPSorcery.SIP;
using TelnoVik.Talk.Sip.Common.Configuration;
using TelnoVik.Talk.Sip.Common.Telemetry;

namespace TelnoVik.Talk.Sip.Common.Sip;

public class DdosProtection : IDdosProtection, ISipRequestProtection, IDisposable
{
    private readonly ILogger                        _logger;
    private readonly ISipTelemetryService           _sipTelemetryService;
    private readonly SipDdosProtectionConfiguration _configuration;

    private volatile bool _isDisposed;
    private readonly bool _isDisabledByConfig;

    /// <summary>
    /// Filled at runtime by AddEndpointWhiteList, while _ipWhiteList holds the parsed configuration
    /// list.
    /// </summary>
    private readonly ConcurrentDictionary<IPAddress, object> _whiteList   = new();
    /// <summary>
    /// Maps an address to the local time its ban ends; expired entries are not removed, only
    /// ignored by the time check.
    /// </summary>
    private readonly ConcurrentDictionary<IPAddress, DateTime> _blackList   = new();
    private readonly ConcurrentDictionary<IPAddress, object>   _ipWhiteList = new();

    public DdosProtection(ILogger<DdosProtection> logger,
                          ISipTelemetryService    sipTelemetryService,
                          SipDdosProtectionConfiguration configuration)
    {
        _logger                           = logger;
        _sipTelemetryService              = sipTelemetryService;
        _configuration                    = configuration;

        // Unparsable entries are logged and skipped rather than failing construction.
        InitWhiteList(configuration.IpWhiteList);

        if (!configuration.DdosProtectionIsEnabled)
        {
            _isDisabledByConfig = true;

            return;
        }

        _ = Task.Factory.StartNew(ResetStataLoop, TaskCreationOptions.LongRunning);
    }

    private void InitWhiteList(string[]? whiteList)
    {
        if (whiteList == null || !whiteList.Any())
            return;

        foreach (var ip in whiteList)
        {
            if (IPAddress.TryParse(ip, out var ipAddress))
                _ipWhiteList.TryAdd(ipAddress, new object());
            else
                _logger.LogWarning($"Не удалось распарсить ip {ip}");
        }
    }

    /// <summary>
    /// On rejection it also reports a blocked request to telemetry before returning false.
    /// </summary>
    public bool Validate(IPEndPoint endPoint)
    {
        if (_isDisabledByConfig)
            return true;

        if (ValidateIpAddress(endPoint.Address))
            return true;

        _sipTelemetryService.SendBlocked();

        return false;
    }

    private bool ValidateIpAddress(IPAddress address)
    {
        if (_whiteList.ContainsKey(address)
            || _ipWhiteList.ContainsKey(address))
            return true;

        // Requests during a ban return here without touching the counter, so the count is frozen
        // until the ban ends.
        if (_blackList.TryGetValue(address, out var time)
            && time > DateTime.Now)
        {
            _logger.LogWarning("Запросы с ip {ipAddress} в блэклисте", address);

            return false;
        }

        // AddOrUpdate returns the new count: with MaxRequestForBan = 100, requests 1 to 100 pass
        // and the 101st bans. If the window has not been reset when the ban ends, the next request
        // makes 102 and bans again at once.
        if (_counter.AddOrUpdate(address, _ => 1, (_, i) => i + 1) > _configuration.MaxRequestForBan)
        {
            var expiredDateTime = DateTime.Now.AddMinutes(_configuration.DdosBlackListPeriodInMinutes);

            // Overwrites any older expiry, so the ban always runs from this request.
            _blackList.AddOrUpdate(address, _ => expiredDateTime, (_, _) => expiredDateTime);

            _logger.LogWarning("Забанен ip {ipAddress}", address);

            return false;
        }

        return true;
    }

    private async Task ResetStataLoop()
    {
        while (!_isDisposed)
        {
            // The first reset happens only after one full period has elapsed.
            await Task.Delay(TimeSpan.FromMinutes(_configuration.EnsurePeriodInMinutes));
            // Replacing the dictionary drops every address's count at once.
            _counter = new ConcurrentDictionary<IPAddress, int>();
        }
    }

    /// <summary>
    /// Whitelisting also lifts any current ban, so the address is admitted from its next request.
    /// </summary>
    public void AddEndpointWhiteList(IPEndPoint endPoint)
    {
        if (_isDisabledByConfig)
            return;

        var address = endPoint.Address;

        _ = _whiteList.TryAdd(address, new object());

        _blackList.TryRemove(address, out _);
    }

    private ConcurrentDictionary<IPAddress, int> _counter = new();

    public void Dispose()
    {
        // The reset loop sees this flag only after its current delay finishes.
        _isDisposed = true;
    }
}
