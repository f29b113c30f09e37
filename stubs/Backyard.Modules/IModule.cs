// Stand-in for Backyard.Modules (Backyard application framework, not served by any registry):
// a module is a unit of an application that registers its services into the container.
using Microsoft.Extensions.DependencyInjection;

namespace Backyard.Modules;

public interface IModule
{
    void ConfigureDependencies(IServiceCollection dependencies);
}
