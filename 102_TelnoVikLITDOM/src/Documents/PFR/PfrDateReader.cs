/*
 * Rewrites a composition date from a numeric day, month and year into day, month word and year
 * separated by slashes, and leaves text that does not match unchanged.
 */
using System.Text.RegularExpressions;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal class PfrDateReader
    {
        public static string GetCompositionDate(string date, PfrFormat format)
        {
            // Format6AndLess separates with slashes. Otherwise the separator is an unescaped dot,
            // which matches any single character. For example, "05.03.2014" becomes
            // "05/марта/2014".
            string pattern = format == PfrFormat.Format6AndLess
                                 ? @"(?<day>\d{2})/(?<month>\d{2})/(?<year>\d{4})"
                                 : @"(?<day>\d{2}).(?<month>\d{2}).(?<year>\d{4})";

            Match match = Regex.Match(date, pattern);
            if (match.Success)
                return Regex.Replace(date, pattern, "${day}/" + GetMonth(int.Parse(match.Groups["month"].Value)) + "/${year}");

            return date;
        }

        /// <summary>
        /// Numbers outside 1 to 12 come back as their digits, so a month of 00 yields "0".
        /// </summary>
        private static string GetMonth(int number)
        {
            switch (number)
            {
                case 1:
                    return "января";
                case 2:
                    return "февраля";
                case 3:
                    return "марта";
                case 4:
                    return "апреля";
                case 5:
                    return "мая";
                case 6:
                    return "июня";
                case 7:
                    return "июля";
                case 8:
                    return "августа";
                case 9:
                    return "сентября";
                case 10:
                    return "октября";
                case 11:
                    return "ноября";
                case 12:
                    return "декабря";
                default:
                    return number.ToString();
            }
        }
    }
}
