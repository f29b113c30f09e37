/*
 * Registers the SIP adapter client factory in dependency injection.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Client.Common;

namespace TelnoVik.Talk.SipAdapter.Client;

[DependsOn(typeof(TalkClientCommonModule))]
public class SipAdapterClientModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
        // One shared factory; each Create call builds a new client.
        dependencies.AddSingleton<ISipAdapterClientFactory, SipAdapterClientFactory>();
    }
}
