/*
 * Decodes bytes as UTF-8; invalid sequences become replacement characters rather than errors.
 */
using System.Text;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Extensions
{
    internal static class StringExtensions
    {
        public static string ToUtf8String(this byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
