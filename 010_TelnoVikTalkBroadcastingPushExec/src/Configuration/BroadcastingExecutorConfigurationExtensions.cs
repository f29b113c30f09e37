/*
 * Registers the recording executor settings. The "Recording" section is bound onto
 * ExecutorConfiguration, and the image and API key are then read from its DockerImageName and
 * UploadApiKey keys. A ConfigurationException is thrown if either key is missing. The options
 * value is also exposed as a plain singleton, and the recording task settings are registered from
 * the same configuration.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.Broadcasting.Executors.Configuration;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Configuration;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Broadcasting.Push.Executors.Configuration;

public static class BroadcastingExecutorConfigurationExtensions
{
    public static IServiceCollection AddBroadcastingExecutorSettings(this
        IServiceCollection dependencies, IConfiguration configuration)
    {
        var section = configuration.GetSection("Recording");

        // Configure runs after Bind, so the two explicit keys overwrite any bound values. A
        // missing key throws when the options are first resolved, not while this method runs.
        dependencies.AddOptions<ExecutorConfiguration>().Bind(section)
            .Configure((ExecutorConfiguration opts) =>
            {
                opts.DockerRecorderImage = section.GetValue<string>("DockerImageName") ??
                                           throw new ConfigurationException(
                                               "Не указан образ конейтера рекордера");
                opts.ApiKey = section.GetValue<string>("UploadApiKey") ??
                              throw new ConfigurationException("Не указан апи ключ");
            });

        // Resolving ExecutorConfiguration directly reads IOptions.Value, so the first consumer
        // triggers the checks above.
        dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<ExecutorConfiguration>>().Value);

        dependencies.AddRecordingTaskSettings(configuration);
        return dependencies;
    }
}
