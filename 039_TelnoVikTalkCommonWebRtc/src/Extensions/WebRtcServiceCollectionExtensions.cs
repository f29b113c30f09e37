/*
 * Registers two network helpers for the WebRTC code. Each method binds one configuration section
 * to its options type, adds the singleton that uses it, and returns the same collection so calls
 * can be chained.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Common.WebRtc.Configuration;
using TelnoVik.Talk.Common.WebRtc.Net;

namespace TelnoVik.Talk.Common.WebRtc.Extensions;

public static class WebRtcServiceCollectionExtensions
{
    /// <summary>
    /// Section "Stun" (StunServer, StunPort). Without a server the announced address is the fallback.
    /// </summary>
    public static IServiceCollection UseStunEndPointResolver(this IServiceCollection dependencies, IConfiguration configuration)
    {
        dependencies.AddOptions<StunConfiguration>(configuration, "Stun");
        // As a singleton, one resolver instance serves every consumer.
        dependencies.AddSingleton<INetworkEndpointResolver, StunEndpointResolver>();
        return dependencies;
    }

    /// <summary>
    /// Section "Interface" (BindToAllInterfaces, UseSameRtpInterfaceAsSip, UsePublicInterface, Map).
    /// </summary>
    public static IServiceCollection UseInterfaceConfigurationForSip(this IServiceCollection dependencies, IConfiguration configuration)
    {
        dependencies.AddOptions<InterfaceConfiguration>(configuration, "Interface");
        // Also a singleton, so every consumer shares one resolver built from the bound interface
        // settings.
        dependencies.AddSingleton<IBindInterfaceResolver, BindInterfaceResolver>();
        return dependencies;
    }
}
