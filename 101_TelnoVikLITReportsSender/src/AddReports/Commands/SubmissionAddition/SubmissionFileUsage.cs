/*
 * Pairs a file and its PossibleDCType with a document proxy created once at construction, so
 * parsing and grouping share one proxy per file.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    using Core;

    using KELite.Core.Data;
    using KELite.Core.Docflows.Adding;

    using Actions.ReportGrouping;

    public class SubmissionFileUsage : FileUsage
    {
        public SubmissionFileUsage(IFile file, PossibleDCType possibleDCType)
            : base(file, possibleDCType)
        {
            FileDocumentProxy = DocumentProxyFactory.Create(file);
        }

        public IFileDocumentProxy FileDocumentProxy { get; }
    }
}
