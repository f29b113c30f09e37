/*
 * Resolves an attachment name against files on disk in the directory of the submission's main
 * file. It is used when the name matched none of the files passed in. The result goes into the
 * given files group: at most one attachment is added, and a missing or ambiguous name is recorded
 * as a problem rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public class SubmissionAttachmentsFromDirectoryAppender : ISubmissionAttachmentsFromDirectoryAppender
    {
        public void TryAddAttachmentsFromDirectory(SubmissionFilesGroup filesGroup, SubmissionFileUsage submissionFileUsage, SubmissionFileName attachmentFileName)
        {
            if (filesGroup == null)
            {
                throw new ArgumentNullException(nameof(filesGroup));
            }
            if (submissionFileUsage == null)
            {
                throw new ArgumentNullException(nameof(submissionFileUsage));
            }
            if (attachmentFileName == null)
            {
                throw new ArgumentNullException(nameof(attachmentFileName));
            }
            
            var existingFiles = TryGetFilesFromDirectory(submissionFileUsage, attachmentFileName).ToArray();
            // When no file is found, a MissingAttachment problem for the name is added and the
            // group gets no attachment for it.
            if (existingFiles.Length == 0)
            {
                filesGroup.Problems.Add(new SubmissionAdditionProblem(SubmissionAdditionProblemType.MissingAttachment, attachmentFileName.Value));
                return;
            }

            // Only the first found file is attached. For example, a prefix name report that finds
            // report_1.pdf and report_2.pdf adds one file plus a DuplicateAttachment problem
            // naming report.
            filesGroup.Attachments.Add(DocumentProxyFactory.Create(existingFiles.First()));
            if (existingFiles.Length > 1)
            {
                filesGroup.Problems.Add(new SubmissionAdditionProblem(SubmissionAdditionProblemType.DuplicateAttachment, attachmentFileName.Value));
            }
        }

        private static IEnumerable<File> TryGetFilesFromDirectory(SubmissionFileUsage submissionFileUsage, SubmissionFileName attachmentFileName)
        {
            if (attachmentFileName.IsPrefix)
            {
                return submissionFileUsage.File.Directory.GetFiles(attachmentFileName.Value + "*")
                                          .Where(file => file.Exists);
            }

            var file = submissionFileUsage.File.Directory.GetFile(attachmentFileName.Value);
            return file.Exists ? new[] {file} : new File[0];
        }
    }
}
