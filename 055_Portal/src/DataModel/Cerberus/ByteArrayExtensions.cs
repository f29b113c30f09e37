/*
 * Decodes a byte array as UTF-8 text; a null array makes GetString throw.
 */
using System.Text;

namespace Portal.DataModel.Cerberus
{
    public static class ByteArrayExtensions
    {
        public static string ToUTF8String(this byte[] source)
        {
            return Encoding.UTF8.GetString(source);
        }
    }
}
