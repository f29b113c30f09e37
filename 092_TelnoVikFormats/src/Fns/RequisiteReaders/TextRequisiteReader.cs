/*
 * Reads requisites lazily from text. Each Read parses forward only as far as needed and caches
 * every requisite passed on the way, so the underlying reader is read through once. A Read also
 * stops at a code made of П plus 10–12 digits, which is consumed but not cached.
 */
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;

namespace TelnoVik.Formats.Fns.RequisiteReaders
{
    internal class TextRequisiteReader : IRequisitesReader
    {
        public TextRequisiteReader(TextReader content)
        {
            requisiteParser = new RequisiteParser(content);
        }

        public TextRequisiteReader(string content) : this(new StringReader(content))
        {
        }

        public string Read(string requisiteCode)
        {
            // A missing requisite and one cached as null look the same, so each such lookup parses
            // further. Once input is exhausted the result stays null.
            if(requisiteCache[requisiteCode] == null)
            {
                var requisite = requisiteParser.GetNextRequisite();
                while(requisite != null)
                {
                    if(LooksLikeActivity(requisite)) break;
                    // The name is corrected before caching, so a misspelled code is stored under
                    // the correct name. A repeated code overwrites the earlier value.
                    var sourceCode = KnownFormatErrors.FixFnsFormat(requisite.Code);
                    requisiteCache[sourceCode] = requisite.Value;
                    if(sourceCode == requisiteCode) break;
                    requisite = requisiteParser.GetNextRequisite();
                }
            }
            return requisiteCache[requisiteCode];
        }

        private static bool LooksLikeActivity(Requisite requisite)
        {
            return activityRegex.IsMatch(requisite.Code);
        }

        private readonly RequisiteParser requisiteParser;
        private readonly NameValueCollection requisiteCache = new NameValueCollection();
        private static readonly Regex activityRegex = new Regex("^П\\d{10,12}$",
                                                                RegexOptions.Compiled | RegexOptions.Singleline);
    }
}
