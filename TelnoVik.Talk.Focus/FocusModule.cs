// Own assembly TelnoVik.Talk.Focus (client of the Focus registry of organisations), which the first commit does not hold; written from its caller (part 054).
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Focus.Client;

namespace TelnoVik.Talk.Focus;

public class FocusModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IFocusClient, FocusClient>();
    }
}
