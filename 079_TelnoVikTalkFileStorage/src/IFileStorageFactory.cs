/*
 * Defines how callers get a file storage for a content kind, either per user domain or shared.
 * Enum values start at 1, so the default value 0 is not a defined kind.
 */
using Backyard.Files;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.FileStorage
{
    public interface IFileStorageFactory
    {
        IFileStorage GetStorage(UserDomain domain, FileStorageType storageType);
        IFileStorage GetCommonStorage(FileStorageType storageType);
    }

    public enum FileStorageType
    {
        Video = 1,
        Audio = 2,
        Images = 3,
        Files = 4,
        ExternalFiles = 5,
        ExternalVideo = 6,
        ExternalAudio = 7
    }
}
