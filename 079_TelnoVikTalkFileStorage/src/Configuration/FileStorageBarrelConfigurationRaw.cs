/*
 * Mutable counterpart of FileStorageBarrelConfiguration that the options system fills in through
 * public setters before it is copied into the init-only runtime type. Names default to empty
 * strings, and BarrelModuleConfiguration stays null until configured.
 */
using Backyard.Files.Barrel;

namespace TelnoVik.Talk.FileStorage.Configuration
{
    internal class FileStorageBarrelConfigurationRaw
    {
        public BarrelModuleConfiguration BarrelModuleConfiguration { get; set; }

        public string VideoContainerName { get; set; } = string.Empty;

        public string AudioContainerName { get; set; } = string.Empty;

        public string ImagesContainerName { get; set; } = string.Empty;

        public string FilesContainerName { get; set; } = string.Empty;

        public string ExternalFilesContainerName { get; set; } = string.Empty;

        public string ExternalVideoContainerName { get; set; } = string.Empty;

        public string ExternalAudioContainerName { get; set; } = string.Empty;
    }
}
