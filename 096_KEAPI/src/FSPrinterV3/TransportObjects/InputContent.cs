/*
 * Content for the print service, given as raw bytes or a drive URI; each factory sets exactly one,
 * and FileName is left to the caller.
 */
using System;

namespace KE.API.FSprinterV3.TransportObjects
{
    public class InputContent
    {
        public static InputContent FromBytes(byte[] content)
        {
            // An empty array is rejected too, with ArgumentNullException although it is not null.
            if (content == null || content.Length == 0)
                throw new ArgumentNullException("content");
            return new InputContent {Bytes = content};
        }

        public static InputContent FromDriveUri(string contentUri)
        {
            if (string.IsNullOrEmpty(contentUri))
                throw new ArgumentNullException("contentUri");
            return new InputContent {DriveUri = contentUri};
        }

        public string FileName { get; set; }

        public string DriveUri { get; set; }

        public byte[] Bytes { get; set; }
    }
}
