/*
 * Base64-encodes bytes as UTF-8, optionally splitting the output into lines joined by CRLF. The
 * stream and buffer-writer overloads both feed the span overload, which cuts the input into
 * whole-line chunks and encodes each one through EncodeSegmentToUtf8. GetMaxEncodedToUtf8Length
 * sizes the destination, so a caller-supplied span should be sized with the same line length.
 */
using System.Buffers;
using System.Buffers.Text;
using System.IO;

namespace Backyard.Extensions;

public static class Base64Helper
{
    static ReadOnlySpan<byte> LineBreak => "\r\n"u8;

    public static int GetMaxEncodedToUtf8Length(int inputLength, int utf8LineLength = 0)
    {
        int totalOutputLength = Base64.GetMaxEncodedToUtf8Length(inputLength);
        return StringExtensions.GetSeparationOutputLength(totalOutputLength, utf8LineLength, LineBreak.Length);
    }

    public static async ValueTask EncodeToUtf8(IBufferWriter<byte> writer, Stream data, int utf8LineLength = 0, CancellationToken ct = default)
    {
        var buffer = ArrayPool<byte>.Shared.Rent((int)data.Length);
        try
        {
            // Rented arrays can be longer than requested, so the read is capped at the stream
            // length. If the stream ends early, only the bytes actually read are encoded.
            var read = await data.ReadAtLeastAsync(buffer.AsMemory(0, (int)data.Length), (int)data.Length, throwOnEndOfStream: false, ct).ConfigureAwait(false);
            EncodeToUtf8(writer, buffer.AsSpan(..read), utf8LineLength);
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }

    }

    public static void EncodeToUtf8(IBufferWriter<byte> writer, ReadOnlySpan<byte> data, int utf8LineLength = 0)
    {
        int outputSize = GetMaxEncodedToUtf8Length(data.Length, utf8LineLength);
        Span<byte> destination = writer.GetSpan(outputSize);
        int totalWritten = EncodeToUtf8(data, destination, utf8LineLength);
        // Advances by the bytes actually written, not by the larger size that was requested.
        writer.Advance(totalWritten);
    }

    public static int EncodeToUtf8(ReadOnlySpan<byte> data, Span<byte> destination, int utf8LineLength = 0)
    {
        // Turns the line length in output chars into input bytes per line. The result is a
        // multiple of 3, so no chunk is padded mid-output: 76 gives 57 bytes, and 78 also gives 57
        // (76 chars). Lengths below 4 give 0, so no breaks are added.
        int totalLength = Base64.GetMaxDecodedFromUtf8Length(utf8LineLength);
        if (totalLength <= 0)
            return EncodeSegmentToUtf8(data, destination, 0);

        int outputOffset = 0;
        while (data.Length > totalLength)
        {
            outputOffset += EncodeSegmentToUtf8(data[..totalLength], destination, outputOffset);
            LineBreak.CopyTo(destination[outputOffset..]);
            outputOffset += LineBreak.Length;
            data = data[totalLength..];
        }

        if (!data.IsEmpty)
            outputOffset += EncodeSegmentToUtf8(data, destination, outputOffset);

        return outputOffset;
    }

    internal static int EncodeSegmentToUtf8(ReadOnlySpan<byte> src, Span<byte> dest, int offset = 0)
    {
        Base64.EncodeToUtf8(src, dest[offset..], out _, out int bytesWritten);
        return bytesWritten;
    }
}
