/*
 * Hands out file storages by content kind. They are either shared storages built from the common
 * configuration or, for a user domain with its own storage settings, storages built from that
 * domain's configuration. BarrelFileStorageFactory instances are cached per key in a concurrent
 * dictionary and reused across requests. A domain with fallback enabled gets a CombinedFileStorage
 * that tries the domain storage first and then the common one.
 */
using System.Collections.Concurrent;
using Backyard.Barrel.Client;
using Backyard.Files;
using Backyard.Files.Barrel;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.FileStorage.Configuration;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.FileStorage
{
    public class FileStorageFactory : IFileStorageFactory
    {
        public FileStorageFactory(FileStorageBarrelConfiguration commonConfig, SecretConfiguration secretConfig)
        {
            _commonConfig = commonConfig;
            _secretConfig = secretConfig;
        }

        public IFileStorage GetStorage(UserDomain domain, FileStorageType storageType)
        {
            // The common storage is built first because it is the result for domains without their
            // own settings and the fallback for domains with them.
            var commonStorage = GetCommonStorage(storageType);

            if (!UserDomainBarrelStorageConfiguration.HasDomainBarrelConfig(domain))
            {
                return commonStorage;
            }

            // The request timeout for domain storages is taken from the common configuration.
            var domainConfig = UserDomainBarrelStorageConfiguration.CreateForDomain(domain, _secretConfig.SecretKey, _commonConfig.BarrelModuleConfiguration.RequestTimeout);

            // The cache key joins the domain host with its decrypted API key, so domains with the
            // same host and key share one factory.
            var domainStorage = GetStorage(storageType, domainConfig, domainConfig.BarrelModuleConfiguration.Host + domainConfig.ApiKey);

            if (!domainConfig.EnableFallback)
            {
                return domainStorage;
            }

            return new CombinedFileStorage(domainStorage, commonStorage);
        }

        public IFileStorage GetCommonStorage(FileStorageType storageType)
        {
            return GetStorage(storageType, _commonConfig, "common");
        }

        private IFileStorage GetStorage(FileStorageType storageType, FileStorageBarrelConfiguration config, string cacheKey)
        {
            // GetOrAdd uses config only when the key is new; later calls with the same key reuse
            // the factory built from the first configuration.
            var factory = _factories.GetOrAdd(cacheKey, _ => new BarrelFileStorageFactory(Options.Create(config.BarrelModuleConfiguration)));
            var containerName = ToContainerName(config, storageType);
            return factory.GetStorage(containerName);
        }

        private static string ToContainerName(FileStorageBarrelConfiguration configuration, FileStorageType type)
        {
            return type switch
                   {
                       FileStorageType.Video => configuration.VideoContainerName,
                       FileStorageType.Audio => configuration.AudioContainerName,
                       FileStorageType.Images => configuration.ImagesContainerName,
                       FileStorageType.Files => configuration.FilesContainerName,
                       FileStorageType.ExternalFiles => configuration.ExternalFilesContainerName,
                       FileStorageType.ExternalVideo => configuration.ExternalVideoContainerName,
                       FileStorageType.ExternalAudio => configuration.ExternalAudioContainerName,
                       _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
                   };
        }

        private readonly FileStorageBarrelConfiguration _commonConfig;
        private readonly SecretConfiguration _secretConfig;
        /// <summary>
        /// Keyed by "common" for the shared configuration and by host plus API key for each domain
        /// configuration.
        /// </summary>
        private readonly ConcurrentDictionary<string, BarrelFileStorageFactory> _factories = new ConcurrentDictionary<string, BarrelFileStorageFactory>();
    }
}
