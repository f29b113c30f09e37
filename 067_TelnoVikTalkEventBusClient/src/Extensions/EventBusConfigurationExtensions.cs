/*
 * Adds one extension method that passes the configuration and the "EventBus" section name to the
 * shared AddOptions helper for EventBusConfiguration. It returns the same collection so
 * registrations can be chained.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.EventBus.Client.Configuration;

namespace TelnoVik.Talk.EventBus.Client.Extensions
{
    public static class EventBusConfigurationExtensions
    {
        public static IServiceCollection AddEventBusSettings(this IServiceCollection dependencies, IConfiguration configuration)
        {
            dependencies.AddOptions<EventBusConfiguration>(configuration, "EventBus");
            return dependencies;
        }
    }
}
