/*
 * Registers ApiClient and ApiClientFactory as container singletons, so one ApiClient, with nested
 * clients fixed at creation, serves every IApiClient consumer.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Client.Common;

namespace TelnoVik.Talk.Client
{
    [DependsOn(typeof(TalkClientCommonModule))]
    public class TalkClientModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.AddSingleton<IApiClient, ApiClient>();
            dependencies.AddSingleton<IApiClientFactory, ApiClientFactory>();
        }
    }
}
