/*
 * Reads requisites from a TextReader one line at a time. Each line is split at its first colon
 * into a Property code and value.
 */
using System.IO;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL
{
    internal class RequisiteParser
    {
        public RequisiteParser(TextReader content)
        {
            this.content = content;
        }

        /// <summary>
        /// Each call continues from where the reader stopped and skips lines without a colon. It
        /// returns null once input ends. For example, "ab:c:d" gives code "ab" and value "c:d".
        /// </summary>
        public Property GetNextRequisite()
        {
            var requisite = content.ReadLine();
            while (requisite != null)
            {
                var equalSignIndex = requisite.IndexOf(':');
                if (equalSignIndex != -1)
                    return new Property(requisite.Substring(0, equalSignIndex), requisite.Substring(equalSignIndex + 1));
                requisite = content.ReadLine();
            }
            return null;
        }

        private readonly TextReader content;
    }
}
