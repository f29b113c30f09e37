/*
 * Chooses the local address RTP should bind to and the address to announce for it, starting from
 * the local address SIP uses. The constructor turns the configured interface-to-IP pairs into a
 * frozen lookup once. Each GetBindRtpInterface call looks up the SIP address in that lookup and
 * then applies the configuration flags in a fixed order, where the first flag set wins.
 */
using System.Collections.Frozen;
using System.Net;

using Microsoft.Extensions.Logging;

using SIPSorcery.Sys;

using TelnoVik.Talk.Common.WebRtc.Configuration;

namespace TelnoVik.Talk.Common.WebRtc.Net;

internal class BindInterfaceResolver : IBindInterfaceResolver
{
    public BindInterfaceResolver(InterfaceConfiguration configuration, ILogger<BindInterfaceResolver> logger)
    {
        _configuration = configuration;
        _logger = logger;
        var dictionary = new Dictionary<string, IPAddress>();
        if (_configuration.Map != null)
        {
            foreach (var map in _configuration.Map)
            {
                // Entries with a null or empty interface, or an Ip that does not parse, are
                // dropped silently; a repeated interface keeps its last pair.
                if (string.IsNullOrEmpty(map?.Interface) || !IPAddress.TryParse(map.Ip, out var ip))
                    continue;
                dictionary[map.Interface] = ip;
            }
        }

        _interfaceToIpMap = dictionary.ToFrozenDictionary();
    }

    /// <summary>
    /// Returns (IPAddress.Any, mapped) when BindToAllInterfaces is set. Otherwise it returns (SIP
    /// address, mapped or SIP address) for UseSameRtpInterfaceAsSip, then (address from
    /// NetServices, mapped) for UsePublicInterface, and (null, null) if none is set. Example: with
    /// the map A → B and only UseSameRtpInterfaceAsSip set, SIP address A yields (A, B) and an
    /// unmapped SIP address C yields (C, C).
    /// </summary>
    public (IPAddress? bindInterface, IPAddress? externalInterface) GetBindRtpInterface(IPAddress localSipIpInterface)
    {
        var externalInterface = FindInterface();
        if (_configuration.BindToAllInterfaces)
        {
            _logger.LogInformation("Для Rtp используются все интерфейсы {externalInterface}", externalInterface);
            return (IPAddress.Any, externalInterface);
        }

        if (_configuration.UseSameRtpInterfaceAsSip)
        {
            _logger.LogInformation("Для Rtp используется тот же интерфейс что и для сип {networkInterface}", localSipIpInterface);
            return (localSipIpInterface, externalInterface ?? localSipIpInterface);
        }

        if (_configuration.UsePublicInterface)
        {
            var networkInterface = NetServices.GetLocalAddressForInternet();
            _logger.LogInformation("Используемый интерфейс для rtp {networkInterface} анонсируемый IP {externalInterface}", networkInterface, externalInterface);
            return (networkInterface, externalInterface);
        }

        return (null, null);

        IPAddress? FindInterface()
        {
            // The key is the address's ToString form, so a configured interface only matches when
            // written exactly as IPAddress prints it.
            var ip = localSipIpInterface.ToString();
            return _interfaceToIpMap.GetValueOrDefault(ip);
        }
    }

    private readonly InterfaceConfiguration _configuration;
    private readonly FrozenDictionary<string, IPAddress> _interfaceToIpMap;
    private readonly ILogger<BindInterfaceResolver> _logger;
}
