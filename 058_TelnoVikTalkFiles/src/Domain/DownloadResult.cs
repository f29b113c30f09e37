/*
 * Result of the service's Download: the opened stream together with the stored content type and
 * original file name, so the caller can send the file back.
 */
using System.IO;

namespace TelnoVik.Talk.Files.Domain
{
    public class DownloadResult
    {
        public Stream Stream { get; private set; }
        public string ContentType { get; private set; }
        public string FileName { get; private set; }

        /// <summary>
        /// Properties have private setters, so this factory is the only way code outside the class
        /// fills them.
        /// </summary>
        public static DownloadResult CreateFileResult(Stream stream, string contentType, string fileName)
        {
            return new DownloadResult
                   {
                       Stream = stream,
                       ContentType = contentType,
                       FileName = fileName
                   };
        }
    }
}
