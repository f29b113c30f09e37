/*
 * Lists the attachment file names referenced by a parsed FNS submission document; the result is
 * declared non-null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public interface ISubmissionAttachmentsFilenamesExtractor
    {
        [NotNull]
        IEnumerable<SubmissionFileName> ExtractFrom([NotNull] KELiteFnsDocument submissionFormatsDocument);
    }
}
