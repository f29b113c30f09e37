/*
 * Builds one form-data part that streams its content from the given stream, setting the media type
 * and the field and file names. The stream is not copied and is read only when the content is
 * serialized.
 */
using System.Net.Http.Headers;

namespace TelnoVik.Talk.Client.Common.Requests.Multipart;

internal record StreamMultipartChunk(string Name, string FileName, System.IO.Stream Content, string ContentType)
{
    public HttpContent Build()
    {
        return new StreamContent(Content)
        {
            Headers =
            {
                ContentType = new MediaTypeHeaderValue(ContentType),
                ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = Name,
                    FileName = FileName,
                },
            },
        };
    }
}
