/*
 * Registers content security policy settings bound from the "ContentSecurityPolicy" configuration
 * section, and a singleton SpaContentSecurityPolicyHeaders built from those settings and the file
 * provider.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Common.Host.Configuration;
using TelnoVik.Talk.Common.Host.Middleware;

namespace TelnoVik.Talk.Common.Host.Extensions;

public static class ContentSecurityPolicyConfigurationExtensions
{
    public static IServiceCollection AddContentSecurityPolicySettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        dependencies.AddOptions<ContentSecurityPolicyConfiguration>(configuration, "ContentSecurityPolicy");
        // The factory runs once, when the singleton is first resolved. GetRequiredService then
        // throws if either the settings object or an IFileProvider cannot be resolved as a
        // service.
        dependencies.AddSingleton(serviceProvider => new SpaContentSecurityPolicyHeaders(
                                      serviceProvider.GetRequiredService<ContentSecurityPolicyConfiguration>(),
                                      serviceProvider.GetRequiredService<Microsoft.Extensions.FileProviders.IFileProvider>()));
        return dependencies;
    }
}
