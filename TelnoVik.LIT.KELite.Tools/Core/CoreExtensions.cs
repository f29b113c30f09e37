// TelnoVik.LIT.Core.Extensions and .Tools: extensions and helpers of the program's core values.
using System;
using System.Collections.Generic;

namespace TelnoVik.LIT.Core.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items) action(item);
        }
    }
}

namespace TelnoVik.LIT.Core.Tools
{
    public static class FileSizeFormatter
    {
        /// <summary>"12,3 КБ"-style size text.</summary>
        public static string Format(long bytes)
        {
            string[] units = {"Б", "КБ", "МБ", "ГБ"};
            double value = bytes;
            var unit = 0;
            while (value >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return value.ToString(unit == 0 ? "0" : "0.#", System.Globalization.CultureInfo.GetCultureInfo("ru-RU")) + " " + units[unit];
        }
    }
}
