/*
 * Feeds a multipart request into an IFileUploader. File sections are uploaded as streams, named
 * form fields are read as text and added as data, and Completed is called once after the last
 * section. If any step throws, Completed is never reached.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;

namespace TelnoVik.Talk.Common.Host.FormHandling
{
    public class MultipartRequestUploader : IMultipartRequestUploader
    {
        public MultipartRequestUploader(ILogger<MultipartRequestUploader> logger)
        {
            this.logger = logger;
        }

        public async Task UploadContent(IFileUploader fileUploader, Stream content, string contentType)
        {
            IAsyncEnumerable<(ContentDispositionHeaderValue, MultipartSection)> enumerable = MultipartRequestReader.ReadContent(content, contentType);

            logger.LogInformation("Start upload content");
            await foreach ((ContentDispositionHeaderValue contentDisposition, MultipartSection multipartSection) in enumerable)
            {
                if (MultipartRequestHelper.HasFileContentDisposition(contentDisposition))
                {
                    // The section body is disposed when this branch ends, after the upload has
                    // consumed it.
                    await using Stream? section = multipartSection.Body;
                    // Quotes around the header value are stripped, so a quoted name like "a.pdf"
                    // becomes a.pdf.
                    var fileName = NormalizeValue(contentDisposition.FileName.Value!);
                    await fileUploader.Upload(fileName, multipartSection.ContentType, multipartSection.Body);
                    continue;
                }

                if (MultipartRequestHelper.HasFormDataContentDisposition(contentDisposition))
                {
                    // Form fields without a name are skipped. Sections that are neither files nor
                    // form data are also ignored.
                    if (contentDisposition.Name.Value != null)
                    {
                        var key = NormalizeValue(contentDisposition.Name.Value);
                        using var sr = new StreamReader(multipartSection.Body);
                        // The whole field value is read into memory as a string before it is
                        // passed to AddData.
                        var value = await sr.ReadToEndAsync();
                        logger.LogDebug("Add content metadata {key} : {value}", key, value);
                        fileUploader.AddData(key, value);
                    }
                }
            }

            await fileUploader.Completed();
            logger.LogInformation("End upload content");
        }

        /// <summary>
        /// Removes every double quote, not only the enclosing ones; for example, x"y becomes xy.
        /// </summary>
        public static string NormalizeValue(string source)
        {
            return source.Replace("\"", string.Empty);
        }

        private readonly ILogger<MultipartRequestUploader> logger;
    }
}
