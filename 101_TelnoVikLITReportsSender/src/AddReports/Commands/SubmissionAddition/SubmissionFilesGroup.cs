/*
 * Carries the result of grouping: one main file, its type and form name, the attachments added to
 * it, and the problems found along the way. Both lists are mutable and are filled by the group
 * factory and the directory appender.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public class SubmissionFilesGroup
    {
        public SubmissionFilesGroup(IFileDocumentProxy mainFile, PossibleDCType mainFilePossibleDcType, string formName, SubmissionAdditionProblemType problemType)
            : this(mainFile, mainFilePossibleDcType, formName)
        {
            // This constructor chains to the other one, then replaces the empty problem list with
            // one that holds the given problem for the main file's name.
            Problems = new List<SubmissionAdditionProblem>
                {
                    new SubmissionAdditionProblem(problemType, mainFile.FileName)
                };
        }

        public SubmissionFilesGroup(IFileDocumentProxy mainFile, PossibleDCType mainFilePossibleDcType, string formName)
        {
            MainFile = mainFile;
            MainFilePossibleDCType = mainFilePossibleDcType;
            FormName = formName;
            Attachments = new List<IFileDocumentProxy>();
            Problems = new List<SubmissionAdditionProblem>();
        }

        public IFileDocumentProxy MainFile { get; }
        public PossibleDCType MainFilePossibleDCType { get; }
        public string FormName { get; }
        public IList<SubmissionAdditionProblem> Problems { get; }
        public IList<IFileDocumentProxy> Attachments { get; }
    }
}
