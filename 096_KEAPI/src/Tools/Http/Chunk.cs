/*
 * Holds a byte buffer allocated at a fixed maximum length, with the count of filled bytes and the
 * byte range the buffer covers.
 */
namespace KE.API.Tools.Http
{
    internal class Chunk
    {
        public Chunk(int maxLength)
        {
            Bytes = new byte[maxLength];
        }

        public byte[] Bytes { get; }

        public int ContentLength { get; set; }

        public long ContentRangeFrom { get; set; }

        public long ContentRangeTo { get; set; }
    }
}
