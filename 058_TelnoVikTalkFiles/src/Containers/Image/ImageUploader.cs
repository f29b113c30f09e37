/*
 * Handles whitelisted image content types, using the domain's Images storage under
 * "<domainId>/image/<key>". Upload stores the stream and then reads the resolution from the
 * storage response into an Image record. Download turns the requested quality into a size query on
 * the path and wraps the returned content in a stream that reports its length. The factory uses
 * the static whitelist to decide whether a file goes here or to the document uploader.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Backyard.Barrel.Client;
using Backyard.Data;
using Backyard.Files;
using Backyard.Files.Barrel;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Files.Domain;
using TelnoVik.Talk.Files.Helpers;
using TelnoVik.Talk.FileStorage;
using TelnoVik.Talk.GarroRia;
using File = TelnoVik.Talk.Files.Domain.File;

namespace TelnoVik.Talk.Files.Containers.Image
{
    public class ImageUploader : IFileUploader
    {
        internal ImageUploader(IFileStorageFactory storageFactory)
        {
            _storageFactory = storageFactory;
        }

        public async Task<File> Upload(UserDomain domain, FileUploadParams uploadParams)
        {
            var fileKey = IdGenerator.Generate(32);
            var filePath = domain.Id + "/image/" + fileKey;
            var meta = uploadParams.BuildMeta();

            var fileInfo = await GetStorage(domain).UploadFileAsync(uploadParams.Stream, filePath, meta, false);
            // Width and height come from the storage response after upload; the stream itself is
            // not decoded here.
            var imageResolution = fileInfo.GetImageResolution();

            return Domain.Image.Create(domain.Id, uploadParams.UserId, uploadParams.FileName, uploadParams.ContentType, fileKey, filePath, fileInfo.CreatedDate, fileInfo.Size, imageResolution.Width, imageResolution.Height);
        }

        public async Task<Stream> Download(UserDomain domain, string filePath, long fileSize, FileDownloadParams fileDownloadParams)
        {
            // Quality 0 asks for the stored file unchanged, while 256, 700 and 1600 ask for a
            // named size.
            var path = BuildPath(fileDownloadParams.Quality, filePath);
            var downloadFileResult = await GetStorage(domain).DownloadFileAsync(path);
            // A null result from storage is turned into the module's own not-found exception.
            if (downloadFileResult == null)
                throw new FileNotFoundException("Файл не найден");

            // When the content range gives no length, the stream is told its length is 0.
            return new BarrelContentLengthStreamWrapper(downloadFileResult.Content, downloadFileResult.ContentRange.Length ?? 0);
        }

        public async Task Delete(UserDomain domain, string filePath, bool permanently)
        {
            await GetStorage(domain).DeleteFileAsync(filePath, permanently);
        }

        /// <summary>
        /// Exact, case-sensitive match. For example, "image/png" is accepted, while "Image/PNG" or
        /// null is not and goes to the document uploader.
        /// </summary>
        public static bool IsContentTypeSupported(string contentType)
        {
            return ImgTypesWhiteList.Contains(contentType);
        }

        private IFileStorage GetStorage(UserDomain domain)
        {
            return _storageFactory.GetStorage(domain, FileStorageType.Images);
        }

        /// <summary>
        /// Example: quality 700 and path "d1/image/k" give "d1/image/k?size=medium". Any quality
        /// other than 0, 256, 700 or 1600 throws FileException.
        /// </summary>
        private string BuildPath(int expectedSize, string path)
        {
            var size = "";
            switch (expectedSize)
            {
                case 0:
                    return path;
                case 256:
                    size = "small";
                    break;
                case 700:
                    size = "medium";
                    break;
                case 1600:
                    size = "large";
                    break;
                default:
                    throw new FileException($"Не допустимый размер изображения {expectedSize}");
            }

            return path + "?size=" + size;
        }

        private readonly IFileStorageFactory _storageFactory;
        /// <summary>
        /// Exact strings checked by IsContentTypeSupported; any type not listed is stored as a
        /// document.
        /// </summary>
        private static readonly string[] ImgTypesWhiteList =
        {
            "image/jpeg",
            "image/png",
            "image/pjpeg",
            "image/gif",
            "image/tiff",
            "image/x-png"
        };
    }
}
