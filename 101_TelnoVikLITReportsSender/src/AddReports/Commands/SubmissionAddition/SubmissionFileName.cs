/*
 * Holds one declared attachment name and decides how file names match it. A name ending in a
 * listed extension must match exactly, ignoring case; any other name is treated as a
 * case-insensitive prefix.
 */
using System.IO;
using System.Linq;

using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public class SubmissionFileName
    {
        public SubmissionFileName(string value)
        {
            Value = value;
            // Example: scan.pdf has a listed extension, so it matches only scan.pdf in any case.
            // scan_01 and notes.txt have no listed extension, so each is treated as a prefix.
            IsPrefix = !allowedSubmissionAttachmentExtensions.Any(x => x.EqualsIgnoreCase(Path.GetExtension(value)));
        }

        public bool Matches(string other)
        {
            if(IsPrefix)
                return other.StartsWithIgnoreCase(Value);

            return other.EqualsIgnoreCase(Value);
        }
        
        public string Value { get; }
        public bool IsPrefix { get; }

        private static readonly string[] allowedSubmissionAttachmentExtensions = new string[] {".xml", ".pdf", ".tiff", ".tif", ".jpeg", ".jpg", ".png", ".sgn", ".fnc", ".unknown", ".xls", ".xlsx", ".doc", ".docx"};
    }
}
