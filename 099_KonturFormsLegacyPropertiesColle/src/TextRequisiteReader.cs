using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL
{
    internal class TextRequisiteReader
    {
        public TextRequisiteReader(TextReader content)
        {
            requisiteParser = new RequisiteParser(content);
        }

        public TextRequisiteReader(string content)
            : this(new StringReader(content))
        {
        }

        /// <summary>
        /// Позволяет читать в том же порядке, в котором требуемые реквизиты идут в тексте.
        /// Параметры, которые нельзя найти возвращают null.
        /// </summary>
        public string Read(string requisiteCode)
        {
            // Cache hits are answered without reading further. On a miss, parsing goes on from
            // where the previous call stopped and caches every requisite it passes. A code that
            // appeared earlier but was never asked for is still found in the cache.
            if (requisiteCache[requisiteCode] == null)
            {
                for (var requisite = requisiteParser.GetNextRequisite(); requisite != null; requisite = requisiteParser.GetNextRequisite())
                {
                    // Once an activity code is met, every later call stops at the next line, so
                    // codes after that point are never returned.
                    if (LooksLikeActivity(requisite))
                        break; // в чтении файла достигли начала приложений с реквизитами об деятельности. читать дальше не нужно.

                    var fixedCode = KnownFormatErrors.FixFnsFormat(requisite.Code);
                    // Codes are normalized before storing, so a later duplicate code overwrites
                    // the earlier value.
                    requisiteCache[fixedCode] = requisite.Value;
                    if (fixedCode == requisiteCode)
                        break;
                }
            }
            return requisiteCache[requisiteCode];
        }

        private static bool LooksLikeActivity(Property property)
        {
            return activityRegex.IsMatch(property.Code);
        }

        private readonly RequisiteParser requisiteParser;
        private readonly NameValueCollection requisiteCache = new NameValueCollection();

        /// <summary>
        /// Matches codes made of "П" followed by 10 to 12 digits.
        /// </summary>
        private static readonly Regex activityRegex = new Regex("^П\\d{10,12}$", RegexOptions.Compiled | RegexOptions.Singleline);
    }
}
