/*
 * File record for uploads that are not whitelisted images. It adds no fields of its own, and the
 * document uploader builds it through the internal Create method.
 */
using System;

namespace TelnoVik.Talk.Files.Domain
{
    public class Document : File
    {
        internal Document()
        {
        }

        private Document(string domainId, string userId, string fileName, string contentType, string fileKey, string filePath, DateTime createdDate, long size)
            : base(domainId, userId, fileName, contentType, fileKey, filePath, createdDate, size)
        {
        }

        /// <summary>
        /// Passes every value straight to the File base constructor.
        /// </summary>
        internal static Document Create(string domainId, string userId, string fileName, string contentType, string fileKey, string filePath, DateTime createdDate, long size)
        {
            return new Document(domainId, userId, fileName, contentType, fileKey, filePath, createdDate, size);
        }
    }
}
