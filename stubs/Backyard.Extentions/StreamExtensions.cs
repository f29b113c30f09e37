// Stand-in for Backyard.Extentions (sic; not served by any registry): Stream.ReadAllBytesAsync as 062
// CachedPhysicalFileProvider calls it, reading the stream from its current position to the end.
namespace Backyard.Extentions;

public static class StreamExtensions
{
    public static async Task<byte[]> ReadAllBytesAsync(this Stream stream, CancellationToken cancellationToken = default)
    {
        using var buffer = stream.CanSeek ? new MemoryStream((int)Math.Max(0, stream.Length - stream.Position)) : new MemoryStream();
        await stream.CopyToAsync(buffer, cancellationToken);
        return buffer.ToArray();
    }
}
