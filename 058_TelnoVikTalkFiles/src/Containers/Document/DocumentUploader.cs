/*
 * Handles every content type outside the image whitelist, using the domain's Files storage under
 * "<domainId>/document/<key>". Upload stores the stream and builds a Document record from the
 * storage response. Download and Delete work only from the stored path. Each call gets the
 * domain's storage from the factory again, and the class keeps no other state.
 */
using System.IO;
using System.Threading.Tasks;

using Backyard.Barrel.Client;
using Backyard.Data;
using Backyard.Files;
using TelnoVik.Talk.FileStorage;
using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.Files.Domain;
using TelnoVik.Talk.Files.Helpers;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using File = TelnoVik.Talk.Files.Domain.File;

namespace TelnoVik.Talk.Files.Containers.Document
{
    internal class DocumentUploader : IFileUploader
    {
        public DocumentUploader(IFileStorageFactory storageFactory)
        {
            _storageFactory = storageFactory;
        }

        public async Task<File> Upload(UserDomain domain, FileUploadParams uploadParams)
        {
            // The generated key is used twice: as the record's Key and as the last path segment.
            var fileKey = IdGenerator.Generate(32);
            var filePath = domain.Id + "/document/" + fileKey;
            // Meta is null when the upload has no user id; otherwise it holds an "Owner" entry.
            var meta = uploadParams.BuildMeta();

            var fileInfo = await GetStorage(domain).UploadFileAsync(uploadParams.Stream, filePath, meta, false);

            // The created date and size come from the storage response, not from the caller.
            var file = Domain.Document.Create(domain.Id, uploadParams.UserId, uploadParams.FileName,
                                              uploadParams.ContentType, fileKey, filePath,
                                              fileInfo.CreatedDate, fileInfo.Size);
            return file;
        }

        public Task<Stream> Download(UserDomain domain, string filePath, long fileSize, FileDownloadParams fileDownloadParams)
        {
            // The stream is built directly from the path and the size saved on the record, with no
            // storage request at this point.
            var stream = new BarrelDownloadFileStream(GetStorage(domain), filePath, fileSize);

            return Task.FromResult<Stream>(stream);
        }

        public async Task Delete(UserDomain domain, string filePath, bool permanently)
        {
            await GetStorage(domain).DeleteFileAsync(filePath, permanently);
        }

        private IFileStorage GetStorage(UserDomain domain)
        {
            return _storageFactory.GetStorage(domain, FileStorageType.Files);
        }

        private readonly IFileStorageFactory _storageFactory;
    }
}
