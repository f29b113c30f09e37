/*
 * Records one problem found while grouping submission files: its type and the file name or
 * attachment name it concerns.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public class SubmissionAdditionProblem
    {
        public SubmissionAdditionProblem(SubmissionAdditionProblemType problemType, string fileName)
        {
            ProblemType = problemType;
            FileName = fileName;
        }

        public SubmissionAdditionProblemType ProblemType { get; }
        public string FileName { get; }
    }
}
