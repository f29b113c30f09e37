/*
 * Base record for every stored file, shared by Document and Image and kept in one collection.
 * After construction, SetRemoved is the only method here that changes its state. Both uploaders
 * fill it from storage results.
 */
using System;
using Backyard.Data;

namespace TelnoVik.Talk.Files.Domain
{
    public abstract class File : IHasPrimaryKey<string>
    {
        internal File()
        {
        }

        protected File(string domainId, string userId, string fileName, string contentType, string fileKey,
                       string filePath, DateTime createdDate, long size)
        {
            DomainId = domainId;
            // CreatedBy holds the uploader's user id and may be null when no user id was given.
            CreatedBy = userId;
            Key = fileKey;
            ContentType = contentType;
            FilePath = filePath;
            CreatedDate = createdDate;
            Size = size;
            FileName = fileName;
        }

        public long Size { get; private set; }
        public string DomainId { get; private set; }
        public string CreatedBy { get; private set; }
        public DateTime CreatedDate { get; private set; }
        /// <summary>
        /// Stays null until SetRemoved runs.
        /// </summary>
        public DateTime? RemovedDate { get; private set; }
        public string Key { get; private set; }
        public string ContentType { get; private set; }
        public string FileName { get; private set; }
        public string FilePath { get; private set; }
        public bool IsRemoved { get; private set; }
        public string Id { get; private set; }

        /// <summary>
        /// Soft delete. A second call returns early, so RemovedDate keeps the first removal time,
        /// which is in UTC.
        /// </summary>
        internal void SetRemoved()
        {
            if (IsRemoved)
                return;

            IsRemoved = true;
            RemovedDate = DateTime.UtcNow;
        }
    }
}
