/*
 * Lets a host builder turn on or off the default service provider's build-time check that every
 * registered service can be constructed. The check is on unless false is passed.
 */
using Microsoft.Extensions.Hosting;

namespace TelnoVik.Talk.Common.Host.Extensions
{
    public static class HostBuilderExtensions
    {
        public static IHostBuilder ValidateOnBuild(this IHostBuilder hostBuilder, bool validateOnBuild = true)
        {
            return hostBuilder.UseDefaultServiceProvider((_, options) => options.ValidateOnBuild = validateOnBuild);
        }
    }
}
