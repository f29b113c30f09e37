// Stand-in for Backyard.Files.FileRange (not served by any registry): a byte range of a file, both ends
// inclusive as in HTTP's Range header; no To means up to the end of the file.
namespace Backyard.Files;

public class FileRange
{
    public FileRange(long from, long? to = null)
    {
        if (from < 0 || to < from)
            throw new ArgumentOutOfRangeException(nameof(to), $"Bad range {from}-{to}");
        From = from;
        To = to;
    }

    public long From { get; }

    public long? To { get; }
}
