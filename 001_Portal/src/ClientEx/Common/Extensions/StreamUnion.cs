/*
 * Presents several streams as one read-only stream that reads them in the order given. A read
 * fills the caller's buffer across stream boundaries, so one call can take data from several
 * parts. Seeking, writing, flushing and setting the length throw NotSupportedException.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Portal.ClientEx.Common.Extensions
{
    public class StreamUnion : Stream
    {
        private readonly System.Collections.IEnumerator streamEnumerator;
        private Stream currentStream;
        public override bool CanRead { get; } = true;

        public StreamUnion(params Stream[] streams)
        {
            // At least two streams are required; fewer throws ArgumentException with the parameter
            // name as its message.
            if (streams.Length < 2)
            {
                throw new ArgumentException(nameof(streams));
            }
            
            // Length is the sum of the parts only when every part can seek and reports a positive
            // length; if any part cannot seek or has length zero or less, Length stays 0.
            if (streams.All(x => x.CanSeek) && !streams.Any(x => x.Length <= 0))
            {
                Length = streams.Sum(x => x.Length);
            }
            
            // The array enumerator is advanced onto the first stream here, so Read starts with it;
            // the length check above ensures that this stream exists.
            streamEnumerator = streams.GetEnumerator();
            streamEnumerator.MoveNext();
            currentStream = streamEnumerator.Current as Stream;
        }

        public override bool CanSeek { get; }

        public override bool CanWrite { get; }

        public override long Length { get; }

        public override long Position { get;
            set;
        }

        public override void Flush()
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
        
        public override int Read(byte[] buffer, int offset, int count)
        {
            var totalBytesRead = 0;
            // Example with parts of 3 and 5 bytes and count 6: Read takes 3 bytes from the first
            // part, then gets 0 and switches, then takes 3 bytes from the second part and returns
            // 6.
            while (totalBytesRead < count)
            {
                var bytesRead = currentStream.Read(buffer, offset + totalBytesRead, count - totalBytesRead);
                totalBytesRead += bytesRead;
                // A read of zero bytes is taken as the end of the current stream, and reading moves on to
                // the next one.
                if (bytesRead == 0)
                {
                    var readedAnyThing = streamEnumerator.MoveNext();
                    if (!readedAnyThing)
                    {
                        // No parts left: returns what was read, which is fewer than count, or 0
                        // once all parts are drained, which callers take as the end of the stream.
                        break;
                    }
                    currentStream = streamEnumerator.Current as Stream;
                }
            }

            return totalBytesRead;
        }

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            // Switches parts the same way as Read, and passes the cancellation token to each
            // part's ReadAsync.
            var bytesRead = 0;
            while (bytesRead < count)
            {
                var bytesReadPerIterarion = await currentStream.ReadAsync(buffer, offset + bytesRead, count - bytesRead, cancellationToken)
                    .ConfigureAwait(false);
                bytesRead += bytesReadPerIterarion;
                if (bytesReadPerIterarion == 0)
                {
                    var readedAnyThing = streamEnumerator.MoveNext();
                    if (!readedAnyThing)
                    {
                        break;
                    }
                    currentStream = streamEnumerator.Current as Stream;
                }
            }
            
            return bytesRead;
        }
        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
