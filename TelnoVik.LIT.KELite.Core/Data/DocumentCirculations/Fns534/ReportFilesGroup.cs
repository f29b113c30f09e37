// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534: the files given to add that make one tax report: the report,
// the attachments it names (found beside it), and what is wrong with them.
using System;
using System.Collections.Generic;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Tool.ReportAttachments;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534
{
    public class ReportFilesGroup
    {
        private readonly List<ReportFilesProblem> fileProblems = new List<ReportFilesProblem>();

        public ReportFilesGroup(IFile mainFile, PossibleDCType mainFilePossibleDCType, string reportFormname)
        {
            MainFile = mainFile ?? throw new ArgumentNullException(nameof(mainFile));
            MainFilePossibleDCType = mainFilePossibleDCType;
            ReportFormname = reportFormname;
        }

        /// <summary>The report (or a file given alone).</summary>
        public IFile MainFile { get; }
        public PossibleDCType MainFilePossibleDCType { get; }
        /// <summary>The report's form as its format names it; null when it is not known.</summary>
        public string ReportFormname { get; }
        /// <summary>The attachments found, each with the kind the report names it as.</summary>
        public IList<KeyValuePair<ReportAttachmentType, IFile>> Attachments { get; } = new List<KeyValuePair<ReportAttachmentType, IFile>>();
        public IReadOnlyList<ReportFilesProblem> FileProblems => fileProblems;

        /// <summary>Notes what is wrong with a file of the group (an attachment not found, found twice, ...).</summary>
        public void AddFileProblem(ReportFilesProblemType problemType, ReportAttachmentType attachmentType, string fileName) =>
            fileProblems.Add(new ReportFilesProblem(problemType, attachmentType, fileName));
    }

    /// <summary>What is wrong with a file of a report's group: the problem, the kind of attachment and the file's name.</summary>
    public class ReportFilesProblem
    {
        public ReportFilesProblem(ReportFilesProblemType problemType, ReportAttachmentType attachmentType, string fileName)
        {
            ProblemType = problemType;
            AttachmentType = attachmentType;
            FileName = fileName;
        }

        public ReportFilesProblemType ProblemType { get; }
        public ReportAttachmentType AttachmentType { get; }
        public string FileName { get; }
    }
}
