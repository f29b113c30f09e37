// TelnoVik.LIT.KELite.Tools.Data: pieces of binary data (in memory or in a file) read as streams or bytes.
using System;
using System.IO;

namespace TelnoVik.LIT.KELite.Tools.Data
{
    public interface IData
    {
        /// <summary>A new stream over the data, from its start; the caller disposes it.</summary>
        Stream GetStream();
    }

    public interface IDataWithSize : IData
    {
        long Size { get; }
        byte[] ReadAllBytes();
    }

    /// <summary>Data held in memory (the same as ByteArrayData).</summary>
    public class MemoryData : ByteArrayData
    {
        public MemoryData(byte[] bytes) : base(bytes)
        {
        }
    }

    public class ByteArrayData : IDataWithSize
    {
        private readonly byte[] bytes;

        public ByteArrayData(byte[] bytes)
        {
            this.bytes = bytes ?? throw new ArgumentNullException(nameof(bytes));
        }

        public long Size => bytes.LongLength;
        public Stream GetStream() => new MemoryStream(bytes, false);
        public byte[] ReadAllBytes() => (byte[])bytes.Clone();
    }

    public class FileData : IDataWithSize
    {
        public FileData(string path)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public string Path { get; }
        public long Size => new FileInfo(Path).Length;
        public Stream GetStream() => File.OpenRead(Path);
        public byte[] ReadAllBytes() => File.ReadAllBytes(Path);
    }

    /// <summary>Collects data written to a stream; GetData gives what was written.</summary>
    public class DataBuilder
    {
        private readonly MemoryStream buffer = new MemoryStream();

        /// <summary>A stream to write the data to; disposing it does not lose what was written.</summary>
        public Stream GetWritableStream() => new KeepOpenStream(buffer);

        public IDataWithSize GetData() => new MemoryData(buffer.ToArray());

        private sealed class KeepOpenStream : Stream
        {
            private readonly Stream inner;

            public KeepOpenStream(Stream inner)
            {
                this.inner = inner;
            }

            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => inner.Length;
            public override long Position { get => inner.Position; set => throw new NotSupportedException(); }
            public override void Flush() => inner.Flush();
            public override int Read(byte[] b, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] b, int offset, int count) => inner.Write(b, offset, count);
        }
    }

    public static class DataExtensions
    {
        /// <summary>The rest of the stream as bytes.</summary>
        public static byte[] ReadFully(this Stream stream)
        {
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        public static IDataWithSize ToDataWithSize(this byte[] bytes) => new MemoryData(bytes);
    }
}
