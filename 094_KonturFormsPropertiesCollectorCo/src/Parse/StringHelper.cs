namespace Kontur.Forms.PropertiesCollector.Common.Parse
{
    public static class StringHelper
    {
        /// <summary>
        /// The part of value from start of at most length characters, cut to the string's bounds:
        /// a start or length out of range gives what lies inside, never an exception.
        /// </summary>
        public static string SafeSubstring(string value, int start, int length)
        {
            if (string.IsNullOrEmpty(value) || length <= 0 || start >= value.Length)
                return string.Empty;
            if (start < 0)
            {
                length += start;
                start = 0;
            }
            if (length <= 0)
                return string.Empty;
            return value.Substring(start, System.Math.Min(length, value.Length - start));
        }
    }
}
