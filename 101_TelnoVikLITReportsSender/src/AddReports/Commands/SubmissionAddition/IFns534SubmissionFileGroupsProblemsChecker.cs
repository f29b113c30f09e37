/*
 * Checks one submission file group for problems; it returns nothing.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public interface IFns534SubmissionFileGroupsProblemsChecker
    {
        void Check([NotNull] SubmissionFilesGroup group);
    }
}
