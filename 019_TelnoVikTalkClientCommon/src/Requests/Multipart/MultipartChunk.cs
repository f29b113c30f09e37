/*
 * Builds one form-data part from an in-memory byte array, setting its media type and its field and
 * file names. MultipartFormDataRequest adds one such part for each chunk.
 */
using System.Net.Http.Headers;

namespace TelnoVik.Talk.Client.Common.Requests.Multipart;

internal record MultipartChunk(string Name, string FileName, byte[] Content, string ContentType)
{
    public HttpContent Build()
    {
        return new ByteArrayContent(Content)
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
