/*
 * Picks the storage handler for a content type: whitelisted image types get an ImageUploader and
 * any other non-empty type gets a DocumentUploader. A new handler is built on each call around the
 * same storage factory.
 */
using TelnoVik.Talk.Files.Containers;
using TelnoVik.Talk.Files.Containers.Document;
using TelnoVik.Talk.Files.Containers.Image;
using TelnoVik.Talk.FileStorage;

namespace TelnoVik.Talk.Files
{
    internal class FileUploaderFactory : IFileUploaderFactory
    {
        public FileUploaderFactory(
            IFileStorageFactory factory)
        {
            _factory = factory;
        }

        public IFileUploader Resolve(string contentType)
        {
            // A null or empty type is rejected here, before any storage work.
            if (string.IsNullOrEmpty(contentType))
                throw new FileException("Не указан тип контента");

            return ImageUploader.IsContentTypeSupported(contentType)
                       ? (IFileUploader)new ImageUploader(_factory)
                       : new DocumentUploader(_factory);
        }

        private readonly IFileStorageFactory _factory;
    }
}
