/*
 * Copies a stream's bytes into a new array, reading in 80 KB chunks unless the stream is already a
 * MemoryStream.
 */
using System;
using System.IO;
using System.Threading.Tasks;
namespace Portal.ClientEx.Common.Extensions
{
    public static class StreamHelpers
    {
        public static async Task<byte[]> ReadContentAsync(this Stream stream)
        {
            // A MemoryStream is not read at all: ToArray copies its whole contents regardless of
            // Position. Other streams are read from their current position to the end.
            if (!(stream is MemoryStream memStream))
            {
                var buffer = new byte[81920];
                memStream = new MemoryStream(buffer.Length);
                var read = 0;
                while ((read = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                {
                    memStream.Write(buffer, 0, read);
                }
            }

            return memStream.ToArray();
        }
    }
}
