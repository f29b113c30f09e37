/*
 * Presents the lines FastChecker already read while looking for КНД and ВерФОтч, followed by the
 * rest of the reader, as one sequence with a running line number.
 */
namespace TelnoVik.LIT.DOM.FastChecker
{
    using System.Collections.Generic;
    using System.IO;

    internal class Lines
    {
        private readonly TextReader reader;
        private readonly List<string> headRequisites;
        private int headRequisitesPosition;
        private int currentLineNumber;

        public Lines(List<string> headRequisites, TextReader reader)
        {
            this.headRequisites = headRequisites;
            this.reader = reader;
            headRequisitesPosition = 0;
            currentLineNumber = 0;
        }

        public string GetNextLine()
        {
            // The counter rises on every call, so the first line is number 1 and the Nth call
            // reports N. It also rises on the final call that returns null.
            currentLineNumber++;
            if (headRequisitesPosition == headRequisites.Count)
                return reader.ReadLine();
            return headRequisites[headRequisitesPosition++];
        }

        public int GetCurrentLineNumber()
        {
            return currentLineNumber;
        }
    }
}
