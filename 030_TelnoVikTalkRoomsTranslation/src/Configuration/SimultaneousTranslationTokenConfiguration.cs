/*
 * Registers the simultaneous translation token options by passing the configuration and the
 * "SimultaneousTranslationToken" section name to the shared AddOptions extension.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;

using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.Rooms.Translation.Configuration;

public class SimultaneousTranslationTokenConfiguration
{
    /// <summary>
    /// Starts as an empty string, so it is never null even when no value is supplied.
    /// </summary>
    public string SigningKey { get; init; } = string.Empty;
}

public static class SimultaneousTranslationTokenConfigurationExtensions
{
    public static IServiceCollection AddSimultaneousTranslationTokenSettings(
        this IServiceCollection dependencies, IConfiguration configuration)
    {
        // Returns the collection that AddOptions yields, so registrations can be chained.
        return dependencies.AddOptions<SimultaneousTranslationTokenConfiguration>(configuration, "SimultaneousTranslationToken");
    }
}
