/*
 * Parses a Content-Range header value of the form "bytes from-to/length" into numbers, and IsValid
 * tells whether the text matched; a length of "*" leaves Length null.
 */
using System.Text.RegularExpressions;

namespace KE.API.Tools.Http
{
    internal class ContentRangeParsed
    {
        private readonly Regex contentRangeRegex = new Regex(@"^\ *bytes\ +(?<from>\d+)\ *-\ *(?<to>\d+)\ */\ *(?<length>\d+|\*)\ *$", RegexOptions.Compiled);

        public ContentRangeParsed(string contentRange)
        {
            var match = contentRangeRegex.Match(contentRange);
            IsValid = match.Success;
            // On a failed match From and To stay 0 and Length stays null.
            if (!match.Success)
                return;

            From = long.Parse(match.Groups["from"].Value);
            To = long.Parse(match.Groups["to"].Value);
            var length = match.Groups["length"].Value;
            if (length.Equals("*"))
            {
                Length = null;
                return;
            }
            Length = long.Parse(length);
        }

        public long? Length { get; private set; }

        public long To { get; private set; }

        public long From { get; private set; }

        public bool IsValid { get; private set; }
    }
}
