/*
 * Wraps a caller's stream as a raw request body with optional Content-Type and Content-Length
 * headers. Create is the only way to set the fields, and Build reads them to produce the content.
 */
using System.Net.Http.Headers;

namespace TelnoVik.Talk.Client.Common.Requests.Stream;

public class StreamRequest : ITalkRequestBuilder
{
    private System.IO.Stream _stream = null!;
    private string? _contentType = null;
    private long? _contentLength;

    public HttpContent Build()
    {
        return new StreamContent(_stream)
        {
            Headers =
            {
                ContentType = _contentType == null ? null : MediaTypeHeaderValue.Parse(_contentType),
                ContentLength = _contentLength,
            },
        };
    }

    public static StreamRequest Create(System.IO.Stream stream, string? contentType, long? contentLength)
    {
        return new StreamRequest
        {
            _stream = stream,
            _contentType = contentType,
            _contentLength = contentLength,
        };
    }
}
