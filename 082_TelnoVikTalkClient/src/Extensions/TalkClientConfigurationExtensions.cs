/*
 * Registers TalkClientConfiguration as options through the shared AddOptions helper, passing the
 * configuration and the key TalkClient, and returns the collection so that registrations can be
 * chained.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Client.Common.Configuration;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.Client.Extensions
{
    public static class TalkClientConfigurationExtensions
    {
        public static IServiceCollection AddTalkClientSettings(this IServiceCollection dependencies, IConfiguration configuration)
        {
            return dependencies.AddOptions<TalkClientConfiguration>(configuration, "TalkClient");
        }
    }
}
