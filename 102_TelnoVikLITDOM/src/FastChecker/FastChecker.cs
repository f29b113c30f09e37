/*
 * Runs a quick check of a line-based report stream. It first reads lines until it finds the КНД
 * and ВерФОтч values, then asks the injected loader for the matching format description. Next it
 * replays the buffered lines and reads the rest of the stream. Each 'code:value' line whose code
 * the format lists is checked by its ValueChecker, and failures go into an ErrorLog with their
 * line number. The same pairs feed a PropertiesCollectionBuilder. Without a matching format the
 * result is NotApplicable.
 */
namespace TelnoVik.LIT.DOM.FastChecker
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    public class FastChecker
    {
        private readonly IFormatDescriptionLoader formatDescriptionLoader;

        public FastChecker(IFormatDescriptionLoader formatDescriptionLoader)
        {
            this.formatDescriptionLoader = formatDescriptionLoader;
        }

        public FastCheckResult Check(Stream content)
        {
            var headRequisites = new List<string>();
            string kndString = null;
            string versionString = null;

            // The text is decoded with code page 866. Every line read here is kept in
            // headRequisites, so the later pass sees it again and line numbers still match the
            // file.
            StreamReader contentReader = new StreamReader(content, Encoding.GetEncoding(866));
            string line = contentReader.ReadLine();
            while(line != null)
            {
                headRequisites.Add(line);
                string[] lineParts = ParseLine(line);
                if(lineParts.Length == 2)
                {
                    if (lineParts[0] == "КНД")
                        kndString = lineParts[1];
                    else if(lineParts[0] == "ВерФОтч")
                        versionString = lineParts[1];
                }
                // Reading stops once both values are known. If the stream ends first, either may
                // stay null, and null never equals a loaded Code or Version, so the result is
                // NotApplicable.
                if (kndString != null && versionString != null)
                    break;
                line = contentReader.ReadLine();
            }

            FormatDescription description = LoadFormatDescription(kndString, versionString);
            // The same reader carries on from where the loop stopped, so no line is read twice or
            // skipped.
            return CheckFileContent(description, new Lines(headRequisites, contentReader));
        }

        /// <summary>
        /// Splits at the first colon only: 'A:B:C' gives ['A', 'B:C']. A line without a colon gives
        /// a single element, which callers ignore.
        /// </summary>
        private static string[] ParseLine(string line)
        {
            var length = line.IndexOf(':');

            if (length != -1)
                return new[] { line.Substring(0, length), line.Substring(length + 1) };
            else
                return new[] { line };
        }

        private FormatDescription LoadFormatDescription(string code, string version)
        {
            return formatDescriptionLoader.LoadFormat(code, version);
        }

        private static FastCheckResult CheckFileContent(FormatDescription format, Lines content)
        {
            var errorLog = new ErrorLog();

            if (format == null)
                return FastCheckResult.NotApplicable;

            var propertiesBuilder = new PropertiesCollectionBuilder(format);
            Dictionary<string, ValueChecker> checkUpNodes = format.CheckUpNodes;
            for (var line = content.GetNextLine(); line != null; line = content.GetNextLine())
            {
                string[] lineParts = ParseLine(line);
                if (lineParts.Length == 2)
                {
                    // Only codes the format describes are value-checked, but every two-part line
                    // still goes to the builder, which keeps just the codes it needs.
                    if (checkUpNodes.ContainsKey(lineParts[0]))
                    {
                        ValueChecker valueChecker = checkUpNodes[lineParts[0]];
                        FillErrorLog(
                            errorLog, 
                            content.GetCurrentLineNumber(), 
                            valueChecker, 
                            valueChecker.CheckValue(lineParts[1]));
                    }
                    propertiesBuilder.AddRequisite(lineParts[0], lineParts[1]);
                }
            }

            return new FastCheckResult(errorLog, propertiesBuilder.Build());
        }

        private static void FillErrorLog(ErrorLog errorLog, int lineNumber, ValueChecker valueChecker, IEnumerable<CheckResult> checkResults)
        {
            // Stops adding once the log already holds more than 100 errors. The test runs before a
            // line's results are added, so one line can take the count past 100.
            if (errorLog.Count > 100)
                return;
            var errors = checkResults
                .Where(result => !result.Succeeded)
                .Select(result => CreateError(result, CreateErrorSource(lineNumber, valueChecker.NodePath)));
            errorLog.AddRange(errors);
        }

        private static Error CreateError(CheckResult result, ErrorSource errorSource)
        {
            return new Error(result.Description, errorSource, result.ErrorLevel);
        }

        private static ErrorSource CreateErrorSource(int lineNumber, string path)
        {
            return new FileLineErrorSource(string.Format("{0}; строка {1}", path, lineNumber));
        }
    }
}
