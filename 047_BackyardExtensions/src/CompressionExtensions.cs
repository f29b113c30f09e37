/*
 * Adds entries to a ZipArchive and fills them from a stream or a memory buffer, at the default or
 * a chosen compression level. Each public overload creates the entry and then passes it to a Copy
 * helper. That helper opens the entry's stream, writes the content, and disposes the stream once
 * writing finishes.
 */
using System.IO;
using System.IO.Compression;

namespace Backyard.Extensions;

public static class CompressionExtensions
{
    public static ValueTask CreateEntry(this ZipArchive zip, string entryName, Stream content, CancellationToken ct = default)
    {
        var entry = zip.CreateEntry(entryName);
        return Copy(content, entry, ct);
    }

    public static ValueTask CreateEntry(this ZipArchive zip, string entryName, ReadOnlyMemory<byte> content, CancellationToken ct = default)
    {
        var entry = zip.CreateEntry(entryName);
        return Copy(content, entry, ct);
    }

    public static ValueTask CreateEntry(this ZipArchive zip, string entryName, Stream content, CompressionLevel compressionLevel, CancellationToken ct = default)
    {
        var entry = zip.CreateEntry(entryName, compressionLevel);
        return Copy(content, entry, ct);
    }

    public static ValueTask CreateEntry(this ZipArchive zip, string entryName, ReadOnlyMemory<byte> content, CompressionLevel compressionLevel, CancellationToken ct = default)
    {
        var entry = zip.CreateEntry(entryName, compressionLevel);
        return Copy(content, entry, ct);
    }

    static async ValueTask Copy(Stream content, ZipArchiveEntry entry, CancellationToken ct)
    {
        var stream = entry.Open();
        await using var disposable = stream.ConfigureAwait(false);
        // Copies from the content stream's current position to its end. The entry stream is
        // disposed only after this await completes.
        await content.CopyToAsync(stream, ct).ConfigureAwait(false);
    }

    static async ValueTask Copy(ReadOnlyMemory<byte> content, ZipArchiveEntry entry, CancellationToken ct)
    {
        var stream = entry.Open();
        await using var disposable = stream.ConfigureAwait(false);
        // Writes the whole buffer in one call.
        await stream.WriteAsync(content, ct).ConfigureAwait(false);
    }
}
