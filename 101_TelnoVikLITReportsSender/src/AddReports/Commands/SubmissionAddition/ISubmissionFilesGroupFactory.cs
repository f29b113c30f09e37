/*
 * Builds submission file groups for three cases: a parsed submission with its file usages and
 * attachment names, a formalized attachment that no submission uses, and a file of unknown kind.
 * Every result is declared non-null.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public interface ISubmissionFilesGroupFactory
    {
        [NotNull]
        SubmissionFilesGroup CreateForSubmission([NotNull] SubmissionFileUsage submissionFileUsage, [NotNull] KELiteFnsDocument parsedSubmissionDocument, [NotNull] SubmissionFileUsage[] fileUsages, [NotNull] System.Collections.Generic.IEnumerable<SubmissionFileName> attachmentsFileNames);

        [NotNull]
        SubmissionFilesGroup CreateForUnusedFormalizedAttachment([NotNull] KELiteTuple<SubmissionFileUsage, KELiteDocument> attachment);

        [NotNull]
        SubmissionFilesGroup CreateForUnknownFile([NotNull] SubmissionFileUsage unusedFile);
    }
}
