using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.EventBus.Client;
using TelnoVik.Talk.Platform.UserDomains.Applications;
using TelnoVik.Talk.SignInTokens;
using TelnoVik.Talk.WebSockets.Authorization;

namespace TelnoVik.Talk.WebSockets;

/// <summary>
/// The socket endpoint's services (MapWebSocketManager serves it): sessions, connections, the connection handler, the
/// authenticators (by sign-in token, by an application's API key) and the handlers registered by action. The host gives
/// the settings (AddWebSocketsSettings) and TelemetryInstrumentation.
/// </summary>
[DependsOn(typeof(EventBusClientModule), typeof(SignInTokensModule), typeof(DomainApplicationsModule))]
public class WebSocketsModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<WsConnectionManager>();
        dependencies.AddSingleton<WsDataStorage>();
        dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<WsHandlerRegistration>>().Value);
        dependencies.AddScoped<IWsConnectionHandler, WsConnectionHandler>();
        dependencies.AddKeyedSingleton<IWsAuthenticator, SignInTokenWsAuthenticator>(AuthenticatorType.Default);
        dependencies.AddKeyedSingleton<IWsAuthenticator, ApiKeyWsAuthenticator>(AuthenticatorType.ApiKey);
    }
}
