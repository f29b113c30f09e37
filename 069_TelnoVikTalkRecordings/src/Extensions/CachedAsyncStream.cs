/*
 * Read-only wrapper that serves asynchronous reads from a pooled chunk filled from the inner
 * stream. ReadAsync copies from the current chunk, and when that chunk runs short it refills it
 * with one full-size read and copies again. Chunks grow over time: the small buffer is used while
 * the small size times the load count stays below the large size, and after that the large buffer
 * is used. Setting Position or calling Seek drops the cache, restarts that growth and moves the
 * inner stream as well. Synchronous Read, Write, SetLength and Flush all throw.
 */
using System;
using System.Buffers;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Recordings.Extensions;

internal sealed class CachedAsyncStream : Stream
{
    private readonly Stream _stream;

    private readonly int _minChunkSize;

    private readonly int _maxChunkSize;

    /// <summary>
    /// The chunk that currently holds data. It is null after a reset, which forces the next read to
    /// load a fresh chunk.
    /// </summary>
    private BufferChunk? _bufferChunk;

    private readonly BufferChunk _minBufferChunk;

    private readonly BufferChunk _maxBufferChunk;

    /// <summary>
    /// Logical read position. It can trail the inner stream's position, which sits at the end of
    /// the last loaded chunk.
    /// </summary>
    private long _position;

    /// <summary>
    /// Counts chunk loads since the last reset and drives the switch from the small buffer to the
    /// large one.
    /// </summary>
    private uint _loadIteration = 1;

    private bool _disposed;

    /// <summary>
    /// Both pooled buffers are rented here and kept until Dispose.
    /// </summary>
    public CachedAsyncStream(Stream stream, int minChunkSize = 2097152, int maxChunkSize = 16777216)
    {
        if (!IsPowerOfTwo(minChunkSize))
            throw new ArgumentException("minChunkSize must be a power of two.", nameof(minChunkSize));
        if (!IsPowerOfTwo(maxChunkSize))
            throw new ArgumentException("maxChunkSize must be a power of two.", nameof(maxChunkSize));

        _stream = stream;
        _minChunkSize = minChunkSize;
        _maxChunkSize = maxChunkSize;
        _minBufferChunk = new BufferChunk(minChunkSize);
        _maxBufferChunk = new BufferChunk(maxChunkSize);
    }

    public override bool CanRead => true;
    public override bool CanSeek => _stream.CanSeek;
    public override bool CanWrite => false;
    public override long Length => _stream.Length;

    public override long Position
    {
        get => _position;
        set
        {
            // Setting the same position keeps the cached chunk instead of discarding it.
            if (value == Position)
                return;
            ResetCache();
            UpdatePositionInternal(value);
        }
    }

    public override void Flush()
    {
        throw new NotSupportedException();
    }

    public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
        if (TryReadFromBuffer(buffer, offset, count, out var bytesRead))
            return bytesRead;
        // The partial copy has already advanced _position, so the remainder is taken from the next
        // chunk.
        offset += bytesRead;
        count -= bytesRead;
        await LoadNextChunk();
        // Only one refill happens per call, so a count larger than the chunk, or the end of the
        // stream, gives a short result.
        TryReadFromBuffer(buffer, offset, count, out var bufferBytesRead);
        return bytesRead + bufferBytesRead;
    }

    private static bool IsPowerOfTwo(int value)
    {
        // A power of two has a single bit set, so clearing its lowest bit leaves zero: 8 & 7 = 0,
        // but 6 & 5 = 4.
        return value > 0 && (value & (value - 1)) == 0;
    }

    private async Task LoadNextChunk()
    {
        // With the defaults, loads 1 to 7 use 2 MiB (2×7=14 < 16), and load 8 onward uses 16 MiB.
        _bufferChunk = _minChunkSize * _loadIteration < _maxChunkSize ? _minBufferChunk : _maxBufferChunk;
        _bufferChunk?.ResetBuffer();
        // Fills the whole rented array, which may be longer than the size requested from the pool.
        var readBytes = await ReadInternalStream(_bufferChunk.Chunk, _bufferChunk.Capacity);
        // Stamps the chunk with the logical position that its first byte belongs to.
        _bufferChunk.Position = _position;
        _bufferChunk.Length = readBytes;
        ++_loadIteration;
    }

    private async Task<int> ReadInternalStream(byte[] buffer, int count)
    {
        var bytesRead = 0;

        while (bytesRead < count)
        {
            var read = await _stream.ReadAsync(buffer.AsMemory(bytesRead, count - bytesRead));
            bytesRead += read;
            // A zero-byte read marks the end of the stream and stops the loop early.
            if (read <= 0)
                break;
        }

        return bytesRead;
    }

    private bool TryReadFromBuffer(byte[] buffer, int offset, int count, out int bytesRead)
    {
        bytesRead = 0;

        var chunk = _bufferChunk;
        if (chunk == null)
            return false;

        var chunkPosition = chunk.Position;

        // Offset of the logical position inside the chunk.
        var positionDiff = _position - chunkPosition;
        if (positionDiff >= chunk.Capacity)
            return false;

        var bytesToRead = chunk.Length - positionDiff;
        bytesRead = bytesToRead > count ? count : (int)bytesToRead;

        Array.Copy(chunk.Chunk, (int)positionDiff, buffer, offset, bytesRead);
        _position += bytesRead;
        // True only when the whole request was served from this chunk.
        return bytesRead == count;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        switch (origin)
        {
            case SeekOrigin.Begin:
            {
                Position = offset;
                break;
            }
            case SeekOrigin.Current:
            {
                Position += offset;
                break;
            }
            case SeekOrigin.End:
            {
                // Here the offset is added to Length, so a negative offset moves back from
                // the end.
                Position = Length + offset;
                break;
            }
            default: throw new ArgumentOutOfRangeException(nameof(origin), origin, null);
        }

        return Position;
    }

    private void UpdatePositionInternal(long position)
    {
        _position = position;
        // The inner stream must move too, because the next load reads from its position.
        _stream.Position = position;
    }

    private void ResetCache()
    {
        _bufferChunk = null;
        _loadIteration = 1;
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }

    protected override void Dispose(bool disposing)
    {
        ResetCache();
        // The guard keeps the pooled arrays from being returned twice.
        if (!_disposed)
        {
            _disposed = true;
            _minBufferChunk.Dispose();
            _maxBufferChunk.Dispose();
        }
        base.Dispose(disposing);
    }

    private class BufferChunk(int requiredSize) : IDisposable
    {
        /// <summary>
        /// Rented from the shared pool, so it may be longer than requiredSize.
        /// </summary>
        public byte[] Chunk { get; } = ArrayPool<byte>.Shared.Rent(requiredSize);
        public long Position { get; set; }
        public int Length { get; set; }

        public int Capacity => Chunk.Length;

        public void ResetBuffer()
        {
            Position = 0;
            Length = 0;
        }

        public void Dispose()
        {
            ResetBuffer();
            ArrayPool<byte>.Shared.Return(Chunk);
        }
    }
}
