/*
 * Upload input that can be built only through Create; it holds the stream to store, the name, the
 * content type and an optional user id.
 */
using System.IO;

namespace TelnoVik.Talk.Files.Domain
{
    public class FileUploadParams
    {
        private FileUploadParams(string userId, Stream stream, string fileName, string contentType)
        {
            UserId = userId;
            Stream = stream;
            FileName = fileName;
            ContentType = contentType;
        }

        public string UserId { get; }
        public string ContentType { get; }
        public string FileName { get; }
        public Stream Stream { get; }

        /// <summary>
        /// userId defaults to null, and then no owner metadata is sent to storage.
        /// </summary>
        public static FileUploadParams Create(Stream stream, string fileName, string contentType, string userId = null)
        {
            return new FileUploadParams(userId, stream, fileName, contentType);
        }
    }
}
