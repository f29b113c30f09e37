// Stand-in for Kontur.Binary (not served by any registry): byte arrays as hex text.
using System;

namespace Kontur.Binary
{
    public static class HexConverter
    {
        /// <summary>Upper-case hex, two digits a byte, no separators.</summary>
        public static string ToString(byte[] bytes)
        {
            return Convert.ToHexString(bytes);
        }
    }
}
