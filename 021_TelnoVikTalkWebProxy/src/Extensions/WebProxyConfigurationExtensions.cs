/*
 * Registers WebProxyConfiguration as options by handing the configuration and the "WebProxy"
 * section name to the shared AddOptions extension, returning its result for chaining.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.WebProxy.Configuration;

namespace TelnoVik.Talk.WebProxy.Extensions;

public static class WebProxyConfigurationExtensions
{
    public static IServiceCollection AddWebProxySettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<WebProxyConfiguration>(configuration, "WebProxy");
    }
}
