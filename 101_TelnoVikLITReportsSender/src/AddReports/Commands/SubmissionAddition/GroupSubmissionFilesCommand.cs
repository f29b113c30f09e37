/*
 * Runs the submission file grouper as a command with a progress caption, so the grouping can
 * execute under a wait form and its groups can be read back as the command result.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Tools.Commands;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public class GroupSubmissionFilesCommand : CommandWithResult<IEnumerable<SubmissionFilesGroup>>
    {
        public GroupSubmissionFilesCommand([NotNull] IEnumerable<IFileProperties> filePropertiesToProcess, [NotNull] ISubmissionFilesGrouper submissionFilesGrouper)
            : base("Обработка файлов...")
        {
            if(filePropertiesToProcess == null)
                throw new ArgumentNullException("filePropertiesToProcess");
            if (submissionFilesGrouper == null)
                throw new ArgumentNullException("submissionFilesGrouper");
            this.filePropertiesToProcess = filePropertiesToProcess;
            this.submissionFilesGrouper = submissionFilesGrouper;
        }

        protected override IEnumerable<SubmissionFilesGroup> ExecuteInternal()
        {
            // The grouper is called only when the command executes, not at construction; the input
            // sequence is stored as given.
            return submissionFilesGrouper.GroupFiles(filePropertiesToProcess);
        }

        private readonly IEnumerable<IFileProperties> filePropertiesToProcess;
        private readonly ISubmissionFilesGrouper submissionFilesGrouper;
    }
}
