/*
 * File record for whitelisted image uploads. It adds pixel width and height, which the image
 * uploader reads from the storage response.
 */
using System;

namespace TelnoVik.Talk.Files.Domain
{
    public class Image : File
    {
        internal Image()
        {
        }

        private Image(string domainId, string userId, string fileName, string contentType, string fileKey, string filePath, DateTime createdDate, long size, int width, int height)
            : base(domainId, userId, fileName, contentType, fileKey, filePath, createdDate, size)
        {
            // No method here changes the dimensions after construction.
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// Passes the shared values to File and keeps the two dimensions.
        /// </summary>
        internal static Image Create(string domainId, string userId, string fileName, string contentType, string fileKey, string filePath, DateTime createdDate, long size, int width, int height)
        {
            return new Image(domainId, userId, fileName, contentType, fileKey, filePath, createdDate, size, width, height);
        }
    }
}
