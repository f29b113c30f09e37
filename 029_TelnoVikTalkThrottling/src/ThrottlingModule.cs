/*
 * Module hook whose ConfigureDependencies is empty, so it registers no services.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;

namespace TelnoVik.Talk.Throttling
{
    public class ThrottlingModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
        }
    }
}
