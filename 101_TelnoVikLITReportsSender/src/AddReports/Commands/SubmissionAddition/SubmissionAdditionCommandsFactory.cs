/*
 * Produces one Fns534 submission add command per file group. The input files are grouped under a
 * modal wait form, then each group is wrapped with the same remover, problems checker, addition
 * wrapper and submission core. Groups that carry problems still become commands; those problems
 * are raised only when a command executes and runs the checker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using log4net;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public class SubmissionAdditionCommandsFactory : ISubmissionAdditionCommandsFactory
    {
        public SubmissionAdditionCommandsFactory(
            [NotNull] ISubmissionFilesGrouper submissionFilesGrouper,
            [NotNull] IAddedFilesRemover addedFilesRemover,
            [NotNull] IFns534SubmissionFileGroupsProblemsChecker fileGroupsProblemsChecker,
            [NotNull] IAddFns534SubmissionDCWrapper addFns534SubmissionDcWrapper)
        {
            if(submissionFilesGrouper == null)
                throw new ArgumentNullException("submissionFilesGrouper");
            if(addedFilesRemover == null)
                throw new ArgumentNullException("addedFilesRemover");
            if(fileGroupsProblemsChecker == null)
                throw new ArgumentNullException("fileGroupsProblemsChecker");
            if(addFns534SubmissionDcWrapper == null)
                throw new ArgumentNullException("addFns534SubmissionDcWrapper");
            this.submissionFilesGrouper = submissionFilesGrouper;
            this.addedFilesRemover = addedFilesRemover;
            this.fileGroupsProblemsChecker = fileGroupsProblemsChecker;
            this.addFns534SubmissionDcWrapper = addFns534SubmissionDcWrapper;
        }

        public IEnumerable<IAddDCCommand> CreateAdditionCommandsFor([NotNull] IEnumerable<IFileProperties> filePropertiesToProcess, [NotNull] MainForm mainForm, [NotNull] IFns534SubmissionDCCore submissionCore)
        {
            if(filePropertiesToProcess == null)
                throw new ArgumentNullException("filePropertiesToProcess");
            if (mainForm == null)
                throw new ArgumentNullException("mainForm");
            if(submissionCore == null)
                throw new ArgumentNullException("submissionCore");

            // Grouping runs inside the wait form shown over the main form, so it is finished
            // before this method returns.
            var wf = new WaitForm<IEnumerable<SubmissionFilesGroup>>(new GroupSubmissionFilesCommand(filePropertiesToProcess, submissionFilesGrouper));

            // If the dialog ends with anything other than OK, an empty list replaces the result
            // and no commands are produced.
            var filesGroups = wf.ShowDialog(mainForm) == System.Windows.Forms.DialogResult.OK
                          ? wf.CommandResult
                          : new List<SubmissionFilesGroup>();

            // Lazy projection: each enumeration of the returned sequence builds new command
            // objects over the same groups, so a caller that enumerates more than once gets
            // distinct instances.
            return filesGroups.Select(group => new AddFns534SubmissionDCCommand(group, addedFilesRemover, submissionCore, fileGroupsProblemsChecker, addFns534SubmissionDcWrapper));
        }

        private readonly ISubmissionFilesGrouper submissionFilesGrouper;
        private readonly IAddedFilesRemover addedFilesRemover;
        private readonly IFns534SubmissionFileGroupsProblemsChecker fileGroupsProblemsChecker;
        private readonly IAddFns534SubmissionDCWrapper addFns534SubmissionDcWrapper;
    }
}
