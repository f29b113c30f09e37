/*
 * File attachment metadata for chat messages, built through a factory that requires an id and a
 * name.
 */
using System;

using TelnoVik.Talk.Common.Data.Media;

namespace TelnoVik.Talk.Chat.Entities
{
    public class ChatFileAttachment
    {
        public string FileId { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public long Size { get; set; }
        public MediaSize MediaMetaData { get; set; }

        public static ChatFileAttachment Create(string fileId, string fileName, string contentType, long size, MediaSize mediaMetaData)
        {
            // Only FileId and FileName are checked. ContentType, Size and MediaMetaData are stored
            // as given, even when they are null or zero.
            if (string.IsNullOrEmpty(fileId))
                throw new ArgumentException(nameof(fileId));
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException(nameof(fileName));
            return new ChatFileAttachment
                {
                    FileId = fileId,
                    FileName = fileName,
                    ContentType = contentType,
                    Size = size,
                    MediaMetaData = mediaMetaData,
                };
        }
    }
}
