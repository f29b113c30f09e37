using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace TelnoVik.Talk.Common.Pagination
{
    /// <summary>
    /// Registers the paging service for every entity type; the encryption of its tokens comes from
    /// CommonModule.
    /// </summary>
    [DependsOn(typeof(CommonModule))]
    public class PaginationModule : Module
    {
        public override void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.TryAddSingleton(typeof(IPaginationService<>), typeof(PaginationService<>));
        }
    }
}
