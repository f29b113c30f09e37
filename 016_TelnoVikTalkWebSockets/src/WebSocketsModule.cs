using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.EventBus.Client;

namespace TelnoVik.Talk.WebSockets;

/// <summary>
/// The socket endpoint's services (MapWebSocketManager serves it): sessions, connections, the connection handler and
/// the handlers registered by action. The host gives the settings (AddWebSocketsSettings), the keyed IWsAuthenticator
/// services, IAnonymousTokenHandler and TelemetryInstrumentation.
/// </summary>
[DependsOn(typeof(EventBusClientModule))]
public class WebSocketsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<WsConnectionManager>();
        dependencies.AddSingleton<WsDataStorage>();
        dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<WsHandlerRegistration>>().Value);
        dependencies.AddScoped<IWsConnectionHandler, WsConnectionHandler>();
    }
}
