/*
 * Kinds of problems that can be found when grouping files for submission addition.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public enum SubmissionAdditionProblemType
    {
        MissingParentSubmission,
        UnknownFile,
        DuplicateAttachment,
        MissingAttachment
    }
}
