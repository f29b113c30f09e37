/*
 * Accepts raw paths to process for adding DCs.
 */
using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors
{
    public interface IDCsAddingFilesProcessor
    {
        void Process([NotNull] string[] paths);
    }
}
