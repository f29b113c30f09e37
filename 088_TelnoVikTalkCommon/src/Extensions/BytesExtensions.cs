/*
 * Converts sizes using decimal units of 1000, and integer division truncates any remainder.
 */
namespace TelnoVik.Talk.Common.Extensions
{
    public static class BytesExtensions
    {
        private const int Dimension = 1000;

        /// <summary>
        /// 1,999,999 bytes gives 1999 KB, then 1 MB.
        /// </summary>
        public static long ToMegaBytes(this long bytes) => bytes.ToKiloBytes() / Dimension;

        public static long ToKiloBytes(this long bytes) => bytes / Dimension;

        /// <summary>
        /// The cast to long comes before the multiplication, so large megabyte counts don't
        /// overflow int.
        /// </summary>
        public static long ToBytes(this int megabytes) => (long)megabytes * Dimension * Dimension;
    }
}
