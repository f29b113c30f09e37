/*
 * Binds a configuration section to an options type and also registers the bound instance itself as
 * a singleton, so consumers can take T directly instead of IOptions<T>.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace TelnoVik.Talk.Common.Extensions;

public static class ConfigurationExtension
{
    public static IServiceCollection AddOptions<T>(this IServiceCollection dependencies, IConfiguration configuration, string section) where T : class
    {
        dependencies.AddOptions<T>().Bind(configuration.GetSection(section));
        dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<T>>().Value);
        return dependencies;
    }
}
