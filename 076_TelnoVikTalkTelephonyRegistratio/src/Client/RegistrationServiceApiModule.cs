/*
 * Registers the client factory as a single shared instance for the container, and declares a
 * dependency on TalkClientCommonModule.
 */
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Client.Common;

namespace TelnoVik.Talk.Telephony.RegistrationService.Api.Client;

[DependsOn(typeof(TalkClientCommonModule))]
public class RegistrationServiceApiModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IRegistrationServiceApiClientFactory, RegistrationServiceApiClientFactory>();
    }
}
