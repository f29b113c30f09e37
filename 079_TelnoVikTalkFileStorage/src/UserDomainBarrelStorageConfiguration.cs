/*
 * Builds the Barrel storage configuration for a user domain whose private file storage feature is
 * present, enabled and available. The domain's host and stored API key come from the feature
 * settings. The key is passed through HidingSecrete.DecryptStringFromBytes with the given secret
 * key, and the result is used for every container. Container names are fixed, the fallback flag is
 * copied from the feature settings, and instances come only from CreateForDomain, which checks
 * availability first.
 */
using Backyard.Files.Barrel;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.FileStorage.Configuration;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.FileStorage
{
    public class UserDomainBarrelStorageConfiguration : FileStorageBarrelConfiguration
    {
        private UserDomainBarrelStorageConfiguration(UserDomain domain, string secreteKey, TimeSpan? requestTimeout)
        {
            // CreateForDomain has already checked that GetBarrelConfig returns a value for this
            // domain, so Value is present here.
            var config = GetBarrelConfig(domain).Value;

            ApiKey = HidingSecrete.DecryptStringFromBytes(secreteKey, config.ApiKey);
            EnableFallback = domain.Features.PrivateFileStorage.EnableFallback;

            // Container names are fixed; audio and all three external kinds reuse the video or
            // files containers, so the seven content kinds resolve to three containers.
            VideoContainerName = "talk-video";
            ImagesContainerName = "talk-images";
            FilesContainerName = "talk-files";
            AudioContainerName = FilesContainerName;
            ExternalFilesContainerName = FilesContainerName;
            ExternalVideoContainerName = VideoContainerName;
            ExternalAudioContainerName = AudioContainerName;

            // SdEnvironmentName is null and the timeout comes from the caller. Only three
            // containers are listed because the other names alias them, and all three use the same
            // decrypted key.
            BarrelModuleConfiguration = new BarrelModuleConfiguration
                                        {
                                            Host = config.Host,
                                            SdEnvironmentName = null,
                                            RequestTimeout = requestTimeout,
                                            Containers = new List<ContainerConfiguration>
                                                         {
                                                             new ContainerConfiguration
                                                             {
                                                                 ContainerName = VideoContainerName,
                                                                 ApiKey = ApiKey,
                                                             },
                                                             new ContainerConfiguration
                                                             {
                                                                 ContainerName = ImagesContainerName,
                                                                 ApiKey = ApiKey,
                                                             },
                                                             new ContainerConfiguration
                                                             {
                                                                 ContainerName = FilesContainerName,
                                                                 ApiKey = ApiKey,
                                                             },
                                                         }
                                        };
        }

        public string ApiKey { get; }

        public bool EnableFallback { get; }

        public static bool HasDomainBarrelConfig(UserDomain domain)
        {
            return GetBarrelConfig(domain) is not null;
        }

        private static UserDomainBarrelConfig? GetBarrelConfig(UserDomain domain)
        {
            var featureSettings = domain.Features.PrivateFileStorage;
            // All three conditions must hold; a null, disabled or unavailable feature means the
            // domain uses the common storage.
            if (featureSettings is not null && featureSettings.Enabled && featureSettings.Available)
            {
                return new UserDomainBarrelConfig
                       {
                           Host = domain.Features.PrivateFileStorage.Host,
                           ApiKey = domain.Features.PrivateFileStorage.ApiKey
                       };
            }

            return null;
        }

        /// <summary>
        /// Throws ArgumentException when the domain has no private storage settings, so callers
        /// check HasDomainBarrelConfig first, as FileStorageFactory does.
        /// </summary>
        public static UserDomainBarrelStorageConfiguration CreateForDomain(UserDomain domain, string secreteKey, TimeSpan? requestTimeout)
        {
            if (!HasDomainBarrelConfig(domain))
            {
                throw new ArgumentException("Domain does not support custom barrel config", nameof(domain));
            }

            return new UserDomainBarrelStorageConfiguration(domain, secreteKey, requestTimeout);
        }

        /// <summary>
        /// Host and API key as stored in the domain features, before the key is decrypted.
        /// </summary>
        private struct UserDomainBarrelConfig
        {
            public string Host;
            public string ApiKey;
        }
    }
}
