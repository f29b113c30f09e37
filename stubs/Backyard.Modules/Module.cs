// Stand-in for Backyard.Modules.Module (not served by any registry): base class whose members a module overrides.
using Microsoft.Extensions.DependencyInjection;

namespace Backyard.Modules;

public abstract class Module : IModule
{
    public virtual void ConfigureDependencies(IServiceCollection dependencies)
    {
    }
}
