/*
 * Binds the "Recording" configuration section to RecordingTasksConfiguration through the options
 * system, and also registers the bound object as a singleton so consumers can inject either the
 * plain class or IOptions.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings.Configuration
{
    public class RecordingTasksConfiguration
    {
        /// <summary>
        /// Stays null when the Recording section has no value for this key.
        /// </summary>
        public string? UploadDomainHost { get; set; }
    }

    public static class RecordingTasksConfigurationExtensions
    {
        public static IServiceCollection AddRecordingTaskSettings(this IServiceCollection dependencies, IConfiguration configuration)
        {
            var recordingConfiguration = configuration.GetSection("Recording");

            dependencies.AddOptions<RecordingTasksConfiguration>()
                        .Bind(recordingConfiguration);

            dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<RecordingTasksConfiguration>>().Value);

            return dependencies;
        }
    }
}
