/*
 * Pulls requisites one at a time from text in which each requisite is a line of the form
 * code:value.
 */
using System.IO;

namespace TelnoVik.Formats.Fns.RequisiteReaders
{
    internal class RequisiteParser
    {
        public RequisiteParser(TextReader content)
        {
            this.content = content;
        }

        /// <summary>
        /// Skips lines without a colon and splits at the first colon only, so the value may contain
        /// more colons. Returns null at end of input.
        /// </summary>
        public Requisite GetNextRequisite()
        {
            var line = content.ReadLine();
            while(line != null)
            {
                var splitterIndex = line.IndexOf(':');
                if(splitterIndex != -1)
                    return new Requisite(line.Substring(0, splitterIndex), line.Substring(splitterIndex + 1));
                line = content.ReadLine();
            }
            return null;
        }

        private readonly TextReader content;
    }
}
