// Stand-in for Vostok.ClusterClient.Core (not served by any registry): a request/response body (a byte segment).
using System.Text;

namespace Vostok.Clusterclient.Core.Model;

public class Content
{
    public static readonly Content Empty = new(Array.Empty<byte>());

    public Content(byte[] buffer) : this(buffer, 0, buffer?.Length ?? 0)
    {
    }

    public Content(ArraySegment<byte> segment) : this(segment.Array ?? Array.Empty<byte>(), segment.Offset, segment.Count)
    {
    }

    public Content(byte[] buffer, int offset, int length)
    {
        Buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
        if (offset < 0 || length < 0 || offset + length > buffer.Length)
            throw new ArgumentOutOfRangeException(nameof(length));
        Offset = offset;
        Length = length;
    }

    public byte[] Buffer { get; }
    public int Offset { get; }
    public int Length { get; }

    public byte[] ToArray()
    {
        var result = new byte[Length];
        System.Buffer.BlockCopy(Buffer, Offset, result, 0, Length);
        return result;
    }

    public ArraySegment<byte> ToArraySegment() => new(Buffer, Offset, Length);

    public MemoryStream ToMemoryStream() => new(Buffer, Offset, Length, false);

    public string ToString(Encoding encoding) => encoding.GetString(Buffer, Offset, Length);

    public override string ToString() => ToString(Encoding.UTF8);
}
