/*
 * Pairs a candidate file with its possible document type and an IsUsed flag. The flag starts false
 * and is set by the report grouper once the file has been placed in a group.
 */
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;

namespace TelnoVik.LIT.ReportsSender.Actions.ReportGrouping
{
    public class FileUsage
    {
        public FileUsage(IFile file, PossibleDCType possibleDCType)
        {
            File = file;
            PossibleDCType = possibleDCType;
            IsUsed = false;
        }

        public IFile File { get; private set; }
        public PossibleDCType PossibleDCType { get; }
        public bool IsUsed { get; set; }
    }
}
