/*
 * Hands WebSocketsConfiguration and the "WebSockets" section name to the shared AddOptions helper,
 * returning its result so host registrations can chain.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.WebSockets.Configuration;

namespace TelnoVik.Talk.WebSockets.Extensions;

public static class WebSocketsConfigurationExtensions
{
    public static IServiceCollection AddWebSocketsSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<WebSocketsConfiguration>(configuration, "WebSockets");
    }
}
