/*
 * Wraps one grouped submission (a main file plus its attachments) as an add command. When
 * executed, it checks the group, asks the submission core to create the document circulation, and
 * records the result. Execute hands CreateDC to the addition wrapper, so the check, the creation
 * and the file cleanup all run inside whatever CreateSafely does around them. The form and file
 * name lists are fixed at construction from the group. DC stays null until a creation attempt
 * returns one.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using log4net;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Services;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands
{
    public class AddFns534SubmissionDCCommand : Command, IAddDCCommand
    {
        public AddFns534SubmissionDCCommand([NotNull] SubmissionFilesGroup group, 
                                            [NotNull] IAddedFilesRemover addedFilesRemover, 
                                            [NotNull] IFns534SubmissionDCCore submissionCore, 
                                            [NotNull] IFns534SubmissionFileGroupsProblemsChecker fileGroupsProblemsChecker, 
                                            [NotNull] IAddFns534SubmissionDCWrapper additionWrapper)
        {
            if (group == null)
                throw new ArgumentNullException("group");
            if(addedFilesRemover == null)
                throw new ArgumentNullException("addedFilesRemover");
            if(submissionCore == null)
                throw new ArgumentNullException("submissionCore");
            if(fileGroupsProblemsChecker == null)
                throw new ArgumentNullException("fileGroupsProblemsChecker");
            if(additionWrapper == null)
                throw new ArgumentNullException("additionWrapper");

            this.group = group;
            this.addedFilesRemover = addedFilesRemover;
            this.submissionCore = submissionCore;
            this.fileGroupsProblemsChecker = fileGroupsProblemsChecker;
            this.additionWrapper = additionWrapper;

            // A blank or whitespace-only form name yields an empty array rather than an array
            // holding that name.
            FormNames = !string.IsNullOrWhiteSpace(group.FormName) ? new[] { group.FormName } : new string[0];
            // The main file path always comes first, followed by the attachment paths in group
            // order. A main file with two attachments gives three entries, and FilesCount then
            // reports 3.
            FileNames = new[] { group.MainFile.LocalFileFullPath }.Concat(group.Attachments.Select(x => x.LocalFileFullPath)).ToArray();

            DC = null;
        }

        public override void Execute()
        {
            additionWrapper.CreateSafely(CreateDC);
        }

        public string[] FormNames { get; }
        public string[] FileNames { get; }
        public IDC DC { get; private set; }
        public string SuccessResultMessage { get { return string.Format("Представление успешно добавлено"); } }
        public string ErrorResultMessage { get { return string.Format("Документ не добавлен."); } }
        public int FilesCount { get { return FileNames.Length; } }
        public DCType? DCTypeToAdd { get { return DCType.Fns534Submission; } }
        /// <summary>
        /// Taken from the group rather than fixed, unlike DCTypeToAdd.
        /// </summary>
        public PossibleDCType PossibleDCType { get { return group.MainFilePossibleDCType; } }

        private void CreateDC()
        {
            // Runs before any creation, so a group that carries problems throws here and the core
            // is never called.
            fileGroupsProblemsChecker.Check(@group);
            // No separate document file is passed; only the main file and the group's attachments
            // go to the core.
            var creationParams = new Fns534SubmissionDCCreationParams(@group.MainFile, documentFile: null, attachments: @group.Attachments);

            var res = submissionCore.CreateDCFromFile(creationParams);

            try
            {
                // The core reports failure through the result's Exception instead of throwing, so
                // it is rethrown here to reach the caller.
                if (res.Exception != null)
                    throw res.Exception;
            }
            finally
            {
                // The finally block stores a returned DC even when the result also carried an
                // exception. Added files are removed only when a DC exists, so a creation that
                // returns no DC leaves the source files in place.
                DC = res.DC;
                if (DC != null)
                {
                    addedFilesRemover.Remove(FileNames);
                }
            }
        }

        private readonly SubmissionFilesGroup group;
        private readonly IAddedFilesRemover addedFilesRemover;
        private readonly IFns534SubmissionDCCore submissionCore;
        private readonly IFns534SubmissionFileGroupsProblemsChecker fileGroupsProblemsChecker;
        private readonly IAddFns534SubmissionDCWrapper additionWrapper;
    }
}
