/*
 * Tries to add the named attachment from a directory to a submission files group; all arguments
 * are required.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public interface ISubmissionAttachmentsFromDirectoryAppender
    {
        void TryAddAttachmentsFromDirectory([NotNull] SubmissionFilesGroup filesGroup, [NotNull] SubmissionFileUsage submissionFileUsage, [NotNull] SubmissionFileName attachmentFileName);
    }
}
