/*
 * Holds the resolved storage settings used at runtime: the Barrel module connection settings and
 * the container name for each kind of stored content. Its values can be set only when the object
 * is created, through init accessors.
 */
using Backyard.Files.Barrel;

namespace TelnoVik.Talk.FileStorage.Configuration
{
    public class FileStorageBarrelConfiguration
    {
        public BarrelModuleConfiguration BarrelModuleConfiguration { get; init; }

        public string VideoContainerName { get; init; } = string.Empty;

        public string AudioContainerName { get; init; } = string.Empty;

        public string ImagesContainerName { get; init; } = string.Empty;

        public string FilesContainerName { get; init; } = string.Empty;

        public string ExternalFilesContainerName { get; init; } = string.Empty;

        public string ExternalVideoContainerName { get; init; } = string.Empty;

        public string ExternalAudioContainerName { get; init; } = string.Empty;
    }
}
