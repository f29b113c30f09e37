using System.IO;

namespace TelnoVik.Formats
{
    internal static class StreamExtensions
    {
        /// <summary>
        /// Rewinds the stream to its start for the next reader.
        /// </summary>
        public static void SeekToOrigin(this Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
        }
    }
}
