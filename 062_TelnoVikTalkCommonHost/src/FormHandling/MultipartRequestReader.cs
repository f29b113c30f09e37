/*
 * Streams the sections of a multipart body lazily and pairs each one with its parsed
 * Content-Disposition header. Sections whose header does not parse are skipped.
 */
using System.Collections.Generic;
using System.IO;

using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace TelnoVik.Talk.Common.Host.FormHandling
{
    public static class MultipartRequestReader
    {
        public static async IAsyncEnumerable<(ContentDispositionHeaderValue, MultipartSection)> ReadContent(Stream content, string contentType)
        {
            // The boundary is taken from the content type and is limited by the default
            // FormOptions boundary length.
            var boundary = MultipartRequestHelper.GetBoundary(MediaTypeHeaderValue.Parse(contentType), DefaultFormOptions.MultipartBoundaryLengthLimit);
            var multipartReader = new MultipartReader(boundary, content);
            (ContentDispositionHeaderValue, MultipartSection) result = default;
            MultipartSection? section = await multipartReader.ReadNextSectionAsync();
            while (section != null)
            {
                if (ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out var contentDisposition))
                {
                    result = (contentDisposition, section);
                    yield return result;
                }

                result = default;
                // Asking for the next section moves the shared stream past the current one. A
                // consumer must therefore finish reading a yielded body before the loop continues.
                section = await multipartReader.ReadNextSectionAsync();
            }
        }

        /// <summary>
        /// Default form options, used only here for the boundary length limit.
        /// </summary>
        private static readonly FormOptions DefaultFormOptions = new FormOptions();
    }
}
