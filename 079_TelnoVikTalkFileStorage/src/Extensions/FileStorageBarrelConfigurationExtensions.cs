/*
 * Reads the FileStorage configuration section into the raw options type, builds the Barrel module
 * settings with one container entry per distinct container name, and registers a singleton runtime
 * copy. The Configure callback runs lazily, when the options value is first requested. A missing
 * required key therefore throws ConfigurationException at the first resolution of
 * FileStorageBarrelConfiguration, not during registration. Audio and external container names are
 * derived from the basic names unless they are set explicitly.
 */
using Backyard.Files.Barrel;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.FileStorage.Configuration;

namespace TelnoVik.Talk.FileStorage.Extensions
{
    public static class FileStorageBarrelConfigurationExtensions
    {
        public static IServiceCollection AddFileStorageConfiguration(this IServiceCollection dependencies, IConfiguration configuration)
        {
            // All keys below are read relative to this section, so Host is looked up as
            // FileStorage:Host.
            var section = configuration.GetSection("FileStorage");

            dependencies.AddOptions<FileStorageBarrelConfigurationRaw>()
                        .Configure(opts =>
                                   {
                                       // The video, images and files container names are required:
                                       // GetString throws when any of these keys is absent.
                                       opts.VideoContainerName = section.GetString(nameof(opts.VideoContainerName));
                                       opts.ImagesContainerName = section.GetString(nameof(opts.ImagesContainerName));
                                       opts.FilesContainerName = section.GetString(nameof(opts.FilesContainerName));
                                       // Audio has no key of its own and always shares the files
                                       // container.
                                       opts.AudioContainerName = opts.FilesContainerName;
                                       // Each external name defaults to its matching internal name
                                       // when its key is missing. ExternalAudio therefore falls
                                       // back to the files container through AudioContainerName,
                                       // so these lines must come after the assignments above.
                                       opts.ExternalFilesContainerName = section.GetValue<string>(nameof(opts.ExternalFilesContainerName)) ?? opts.FilesContainerName;
                                       opts.ExternalVideoContainerName = section.GetValue<string>(nameof(opts.ExternalVideoContainerName)) ?? opts.VideoContainerName;
                                       opts.ExternalAudioContainerName = section.GetValue<string>(nameof(opts.ExternalAudioContainerName)) ?? opts.AudioContainerName;

                                       // Host is required, and a %MACHINE-NAME% placeholder in it
                                       // is replaced by the current machine name. SdEnvironment
                                       // defaults to an empty string and RequestTimeoutInSecs to
                                       // 1800, which gives a 30-minute timeout.
                                       opts.BarrelModuleConfiguration = new BarrelModuleConfiguration
                                                                        {
                                                                            Host = section.GetString(nameof(BarrelModuleConfiguration.Host)).Replace("%MACHINE-NAME%", Environment.MachineName),
                                                                            SdEnvironmentName = section.GetValue("SdEnvironment", ""),
                                                                            RequestTimeout = TimeSpan.FromSeconds(section.GetValue("RequestTimeoutInSecs", 1800)),
                                                                            Containers = new List<ContainerConfiguration>
                                                                                         {
                                                                                             new ContainerConfiguration
                                                                                             {
                                                                                                 // The three base containers are always registered,
                                                                                                 // each with its own API key, which defaults to an
                                                                                                 // empty string when not configured.
                                                                                                 ContainerName = opts.FilesContainerName,
                                                                                                 ApiKey = section.GetValue("FilesContainerApiKey", "")
                                                                                             },
                                                                                             new ContainerConfiguration
                                                                                             {
                                                                                                 ContainerName = opts.VideoContainerName,
                                                                                                 ApiKey = section.GetValue("VideoContainerApiKey", ""),
                                                                                             },
                                                                                             new ContainerConfiguration
                                                                                             {
                                                                                                 ContainerName = opts.ImagesContainerName,
                                                                                                 ApiKey = section.GetValue("ImagesContainerApiKey", ""),
                                                                                             }
                                                                                         }
                                                                        };
                                       // An external container gets its own entry only when its
                                       // name differs from the internal one, so an unset override
                                       // adds no second entry for the same container. Example:
                                       // with no ExternalVideoContainerName key the names match
                                       // and the list keeps three entries; setting it to another
                                       // name adds a fourth entry that uses
                                       // ExternalVideoContainerApiKey.
                                       if (opts.ExternalVideoContainerName != opts.VideoContainerName)
                                           opts.BarrelModuleConfiguration.Containers.Add(new ContainerConfiguration
                                                                                         {
                                                                                             ContainerName = opts.ExternalVideoContainerName,
                                                                                             ApiKey = section.GetValue("ExternalVideoContainerApiKey", "")
                                                                                         });
                                       // Compared with AudioContainerName, which equals the files
                                       // name, so an ExternalAudioContainerName that differs from
                                       // the files container gets its own entry.
                                       if (opts.ExternalAudioContainerName != opts.AudioContainerName)
                                           opts.BarrelModuleConfiguration.Containers.Add(new ContainerConfiguration
                                                                                         {
                                                                                             ContainerName = opts.ExternalAudioContainerName,
                                                                                             ApiKey = section.GetValue("ExternalAudioContainerApiKey", "")
                                                                                         });
                                       if (opts.ExternalFilesContainerName != opts.FilesContainerName)
                                           opts.BarrelModuleConfiguration.Containers.Add(new ContainerConfiguration
                                                                                         {
                                                                                             ContainerName = opts.ExternalFilesContainerName,
                                                                                             ApiKey = section.GetValue("ExternalFilesContainerApiKey", "")
                                                                                         });
                                   }
                        );

            // The runtime configuration is a singleton built from the options value once, on its
            // first resolution.
            dependencies.AddSingleton(sp => sp.GetRequiredService<IOptions<FileStorageBarrelConfigurationRaw>>().Value.ToRuntimeConfiguration());
            return dependencies;
        }

        /// <summary>
        /// Copies every property into the init-only type; the BarrelModuleConfiguration object is
        /// assigned by reference, so both objects share the same instance.
        /// </summary>
        private static FileStorageBarrelConfiguration ToRuntimeConfiguration(this FileStorageBarrelConfigurationRaw configuration)
        {
            return new FileStorageBarrelConfiguration
                   {
                       AudioContainerName = configuration.AudioContainerName,
                       BarrelModuleConfiguration = configuration.BarrelModuleConfiguration,
                       FilesContainerName = configuration.FilesContainerName,
                       ImagesContainerName = configuration.ImagesContainerName,
                       VideoContainerName = configuration.VideoContainerName,
                       ExternalFilesContainerName = configuration.ExternalFilesContainerName,
                       ExternalVideoContainerName = configuration.ExternalVideoContainerName,
                       ExternalAudioContainerName = configuration.ExternalAudioContainerName,
                   };
        }

        /// <summary>
        /// Returns the value of a required key, or throws ConfigurationException naming the full
        /// FileStorage:key path when the key is absent.
        /// </summary>
        private static string GetString(this IConfigurationSection section, string name)
        {
            return section.GetValue<string>(name) ?? throw new ConfigurationException($"В конфигурации не задан параметр FileStorage:{name}");
        }
    }
}
