/*
 * Registers the API server and its configuration as singletons in the outer container; the server
 * then builds its own inner host from those dependencies.
 */
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.SipGateway.Api.Configuration;

namespace TelnoVik.Talk.SipGateway.Api;

public class SipGatewayHttpApiModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<ISipGatewayApiServer, SipGatewayApiServer>();
        dependencies.AddSingleton<ISipGatewayApiConfiguration, SipGatewayApiConfiguration>();
    }
}
