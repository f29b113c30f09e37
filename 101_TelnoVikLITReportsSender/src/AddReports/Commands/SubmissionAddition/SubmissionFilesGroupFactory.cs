/*
 * Builds the three kinds of files groups and marks the file usages it consumes through IsUsed; the
 * grouper reads those flags afterwards to find files that no group took. A submission group
 * gathers its declared attachments from the selected files, falling back to the directory appender
 * for each unmatched name. An unused formalized attachment and an unknown file each become a group
 * with one problem and no attachments. The form name comes from the formname extractor, except for
 * unknown files, which get none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using TelnoVik.LIT.ReportsSender.Actions.ReportGrouping;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public class SubmissionFilesGroupFactory : ISubmissionFilesGroupFactory
    {
        public SubmissionFilesGroupFactory([NotNull] IFormatsFormnameExtractor formnameExtractor, [NotNull] ISubmissionAttachmentsFromDirectoryAppender attachmentsFromDirectoryAppender)
        {
            this.formnameExtractor = formnameExtractor ?? throw new ArgumentNullException(nameof(formnameExtractor));
            this.attachmentsFromDirectoryAppender = attachmentsFromDirectoryAppender ?? throw new ArgumentNullException(nameof(attachmentsFromDirectoryAppender));
        }

        public SubmissionFilesGroup CreateForSubmission(SubmissionFileUsage submissionFileUsage, KELiteFnsDocument parsedSubmissionDocument, SubmissionFileUsage[] fileUsages, IEnumerable<SubmissionFileName> attachmentsFileNames)
        {
            if (submissionFileUsage == null)
            {
                throw new ArgumentNullException(nameof(submissionFileUsage));
            }
            if (parsedSubmissionDocument == null)
            {
                throw new ArgumentNullException(nameof(parsedSubmissionDocument));
            }
            if (fileUsages == null)
            {
                throw new ArgumentNullException(nameof(fileUsages));
            }
            if (attachmentsFileNames == null)
            {
                throw new ArgumentNullException(nameof(attachmentsFileNames));
            }

            var formName = formnameExtractor.FindFormname(parsedSubmissionDocument);
            var filesGroup = new SubmissionFilesGroup(submissionFileUsage.FileDocumentProxy, submissionFileUsage.PossibleDCType, formName);
            foreach (var attachmentFileName in attachmentsFileNames)
            {
                // Every selected file whose name matches is taken, whether or not another group
                // has already marked it used, so one file can end up in several groups.
                var attachmentFileUsages = fileUsages.Where(f => attachmentFileName.Matches(f.File.Name)).ToArray();
                if (attachmentFileUsages.Length < 1)
                {
                    // The submission's directory is searched only when no selected file matches.
                    // Files found there are not in fileUsages, so no IsUsed flag is set for them.
                    attachmentsFromDirectoryAppender.TryAddAttachmentsFromDirectory(filesGroup, submissionFileUsage, attachmentFileName);
                    continue;
                }

                foreach (var attachmentFileUsage in attachmentFileUsages)
                {
                    filesGroup.Attachments.Add(attachmentFileUsage.FileDocumentProxy);
                    attachmentFileUsage.IsUsed = true;
                }

                // Unlike the directory path, this path attaches all matches. For example, selected
                // files scan1.pdf and scan2.pdf under prefix scan both join the group and are both
                // marked used, and one DuplicateAttachment problem names scan.
                if (attachmentFileUsages.Length > 1)
                {
                    filesGroup.Problems.Add(new SubmissionAdditionProblem(SubmissionAdditionProblemType.DuplicateAttachment, attachmentFileName.Value));
                }
            }

            // Marking the submission used keeps the grouper from reporting it again as an unknown
            // file.
            submissionFileUsage.IsUsed = true;
            return filesGroup;
        }

        public SubmissionFilesGroup CreateForUnusedFormalizedAttachment(KELiteTuple<SubmissionFileUsage, KELiteDocument> attachment)
        {
            if (attachment == null)
            {
                throw new ArgumentNullException(nameof(attachment));
            }
            var submissionFileUsage = attachment.Item1;
            var parsedSubmissionDocument = attachment.Item2;
            var formName = formnameExtractor.FindFormname(parsedSubmissionDocument);
            submissionFileUsage.IsUsed = true;

            // The group carries a MissingParentSubmission problem for the main file and no
            // attachments; marking the file used above keeps it out of the unknown-file pass.
            return new SubmissionFilesGroup(submissionFileUsage.FileDocumentProxy, submissionFileUsage.PossibleDCType, formName, SubmissionAdditionProblemType.MissingParentSubmission);
        }

        public SubmissionFilesGroup CreateForUnknownFile(SubmissionFileUsage unusedFile)
        {
            if (unusedFile == null)
            {
                throw new ArgumentNullException(nameof(unusedFile));
            }
            
            unusedFile.IsUsed = true;

            return new SubmissionFilesGroup(unusedFile.FileDocumentProxy, unusedFile.PossibleDCType, null, SubmissionAdditionProblemType.UnknownFile);
        }

        private readonly IFormatsFormnameExtractor formnameExtractor;
        private readonly ISubmissionAttachmentsFromDirectoryAppender attachmentsFromDirectoryAppender;
    }
}
