/*
 * Static checks used when a multipart request is streamed by hand. One reads and limits the
 * boundary parameter of a Content-Type header. One tests whether a Content-Type names a multipart
 * type. Two sort a section's Content-Disposition into either a plain form field or a file.
 */
using Microsoft.Extensions.Primitives;
using Microsoft.Net.Http.Headers;

using System;
using System.IO;


namespace TelnoVik.Talk.Common.Host.FormHandling
{
    public static class MultipartRequestHelper
    {
        public static string GetBoundary(MediaTypeHeaderValue contentType, int lengthLimit)
        {
            var boundary = HeaderUtilities.RemoveQuotes(contentType.Boundary);
            // An absent or empty boundary parameter has length zero and is rejected. A boundary
            // longer than lengthLimit is rejected too; for example, 71 characters against a limit
            // of 70 fails.
            if (boundary.Length == 0)
                throw new InvalidDataException("Missing content-type boundary.");
            if (boundary.Length > lengthLimit)
                throw new InvalidDataException($"Multipart boundary length limit {lengthLimit} exceeded.");

            return boundary.Value;
        }

        public static bool IsMultipartContentType(string contentType)
        {
            // This is a substring match, so any value containing "multipart/" passes, ignoring
            // case. Null or empty gives false.
            return !string.IsNullOrEmpty(contentType)
                   && contentType.IndexOf("multipart/", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool HasFormDataContentDisposition(ContentDispositionHeaderValue contentDisposition)
        {
            // Content-Disposition: form-data; name="key";
            return contentDisposition != null
                   && contentDisposition.DispositionType.Equals("form-data")
                   && string.IsNullOrEmpty(contentDisposition.FileName.Value)
                   && string.IsNullOrEmpty(contentDisposition.FileNameStar.Value);
        }

        /// <summary>
        /// A section counts as a file when either the plain filename or the encoded filename*
        /// parameter is non-empty, which is the exact opposite of the form-field test above.
        /// </summary>
        public static bool HasFileContentDisposition(ContentDispositionHeaderValue contentDisposition)
        {
            // Content-Disposition: form-data; name="myfile1"; filename="Misc 002.jpg"
            return contentDisposition != null
                   && contentDisposition.DispositionType.Equals("form-data")
                   && (!string.IsNullOrEmpty(contentDisposition.FileName.Value)
                       || !string.IsNullOrEmpty(contentDisposition.FileNameStar.Value));
        }
    }
}
