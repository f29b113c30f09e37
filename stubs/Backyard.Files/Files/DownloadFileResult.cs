// Stand-in for Backyard.Files.DownloadFileResult (not served by any registry): the content of a download and
// the part of the file it holds (Content-Range: from, to and the whole file's length).
using System.Net.Http.Headers;

namespace Backyard.Files;

public class DownloadFileResult
{
    public DownloadFileResult(Stream content, ContentRangeHeaderValue contentRange)
    {
        Content = content;
        ContentRange = contentRange;
    }

    /// <summary>The caller disposes it.</summary>
    public Stream Content { get; }

    public ContentRangeHeaderValue ContentRange { get; }
}
