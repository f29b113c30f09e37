/*
 * Contract handed out by the factory for each content type: store an upload and return its record,
 * open a download stream by stored path, and delete by stored path.
 */
using System.IO;
using System.Threading.Tasks;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Files.Domain;
using File = TelnoVik.Talk.Files.Domain.File;

namespace TelnoVik.Talk.Files.Containers
{
    internal interface IFileUploader
    {
        Task<File> Upload(UserDomain domain, FileUploadParams uploadParams);

        /// <summary>
        /// filePath and fileSize come from the saved File record, not from the caller.
        /// </summary>
        Task<Stream> Download(UserDomain domain, string filePath, long fileSize, FileDownloadParams fileDownloadParams);

        Task Delete(UserDomain domain, string filePath, bool permanently);
    }
}
