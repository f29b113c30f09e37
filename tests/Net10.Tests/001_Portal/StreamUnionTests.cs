/*
 * Checks that StreamUnion yields all of its first stream and then all of its second, where the
 * second is a decompressing GZipStream that cannot seek.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using Portal.ClientEx.Common.Extensions;
using Xunit;

namespace Tests.Portal
{
    /// <summary>
    /// The Enigma clients send a signature ahead of the caller's content as one body.
    /// </summary>
    public class StreamUnionTests
    {
        [Fact]
        public void Signature_is_read_ahead_of_content_that_cannot_seek()
        {
            var packed = new MemoryStream();
            using (var gzip = new GZipStream(packed, CompressionLevel.Fastest, leaveOpen: true))
                gzip.Write(Encoding.ASCII.GetBytes("content"));
            // The compressing GZipStream was disposed to flush the gzip trailer, and leaveOpen
            // kept the buffer usable; rewinding lets the decompressor read from the first byte.
            packed.Position = 0;
            var content = new GZipStream(packed, CompressionMode.Decompress);

            var body = new StreamReader(new StreamUnion(new MemoryStream(Encoding.ASCII.GetBytes("signature|")), content)).ReadToEnd();

            Assert.Equal("signature|content", body);
        }
    }
}
