/*
 * Splits a set of selected files into report groups, each headed by one report file together with
 * its attachments and any recorded problems. Each file is wrapped in a FileUsage whose IsUsed flag
 * shows that it has been placed, and three passes run in order over the same wrappers. The first
 * pass turns XML reports and TXT files into groups and lets reports claim attachment files by
 * name; XML files classified as NDS attachments are parked in a dictionary instead. The second
 * pass gives each parked attachment that no report claimed its own flagged group, and the third
 * does the same for every file still unplaced.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Tool.ReportAttachments;
using TelnoVik.LIT.KELite.Tools.Classification;
using TelnoVik.LIT.KELite.Tools.Classification.Data;
using TelnoVik.LIT.KELite.Tools.Data;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.ReportsSender.Actions.ReportGrouping
{
    public class ReportsGrouper : IReportsGrouper
    {
        public ReportsGrouper([NotNull] IAttachmentFileNamesExtractor attachmentFileNamesExtractor, [NotNull] IFormatsFormnameExtractor formatsFormnameExtractor, [NotNull] IFormatsDocumentGetter formatsDocumentGetter, [NotNull] IFormsClassification formsClassification)
        {
            this.attachmentFileNamesExtractor = attachmentFileNamesExtractor;
            this.formatsFormnameExtractor = formatsFormnameExtractor;
            this.formatsDocumentGetter = formatsDocumentGetter;
            this.formsClassification = formsClassification;
        }

        public List<ReportFilesGroup> GroupFiles(IEnumerable<IFileProperties> enumeration)
        {
            var fileUsages = enumeration.Select(x => new FileUsage(new TelnoVik.LIT.Core.File(x.FilePath), x.PossibleDCType)).ToList();
            var result = new List<ReportFilesGroup>();
            var attachmentFileUsages = new Dictionary<FileUsage, KELiteForm>();
            foreach (var fileUsage in fileUsages)
            {
                // A file can already be used here because a report earlier in the list claimed it
                // as an attachment.
                if (fileUsage.IsUsed)
                {
                    continue;
                }
                var fileDocumentProxy = DocumentProxyFactory.Create(fileUsage.File);
                var extention = fileUsage.File.Extension;
                if (StringExtensions.EqualsIgnoreCase(extention, "xml"))
                {
                    var file = fileUsage.File;
                    // An XML file classified as an NDS attachment stays unused, so a report later
                    // in the list can still claim it. Any other XML file is treated as a report.
                    if (!TryHandleAsAttachment(fileUsage, fileDocumentProxy, attachmentFileUsages))
                    {
                        fileUsage.IsUsed = true;
                        var document = formatsDocumentGetter.TryGet(fileDocumentProxy);
                        var reportFilesGroup = new ReportFilesGroup(file, fileUsage.PossibleDCType, FindFormname(document));
                        // Only FNS documents have their listed attachment names looked up; other
                        // XML reports get a group with no attachments.
                        if (document is KELiteFnsDocument)
                        {
                            var attachmentFileNames = attachmentFileNamesExtractor.GetReportAttachmentFilenames(document);
                            foreach (var attachmentFileName in attachmentFileNames)
                            {
                                FindAttachmentAndAddItToFileGroup(fileUsages, attachmentFileName.Key, file.Directory, reportFilesGroup, attachmentFileName.Value);
                            }
                        }
                        result.Add(reportFilesGroup);
                    }
                }
                else if (StringExtensions.EqualsIgnoreCase(extention, "txt"))
                {
                    var document = formatsDocumentGetter.TryGet(fileDocumentProxy);
                    var reportFilesGroup = new ReportFilesGroup(fileUsage.File, fileUsage.PossibleDCType, FindFormname(document));
                    result.Add(reportFilesGroup);
                    fileUsage.IsUsed = true;
                }
            }
            // Parked attachments that are still unused were named by no report. Each becomes its
            // own group with a NotAReportAttachment problem, named after the classified form's
            // short or full name, or null when classification gave no form.
            foreach (var attachment in attachmentFileUsages)
            {
                var fileUsage = attachment.Key;
                if (fileUsage.IsUsed)
                {
                    continue;
                }
                var attachmentFormName = attachment.Value?.ShortName ?? attachment.Value?.Name;
                var reportFileGroup = new ReportFilesGroup(fileUsage.File, fileUsage.PossibleDCType, attachmentFormName);
                reportFileGroup.AddFileProblem(ReportFilesProblemType.NotAReportAttachment, ReportAttachmentType.Unknown, fileUsage.File.Name);
                result.Add(reportFileGroup);
                fileUsage.IsUsed = true;
            }
            // The only files still unused here are those with extensions other than xml and txt
            // that no report claimed as an attachment, since the first two passes mark every other
            // file.
            foreach (var fileUsage in fileUsages)
            {
                if (fileUsage.IsUsed)
                {
                    continue;
                }
                var reportFilesGroup = new ReportFilesGroup(fileUsage.File, fileUsage.PossibleDCType, null);
                result.Add(reportFilesGroup);
                reportFilesGroup.AddFileProblem(ReportFilesProblemType.NoXmlReportForNdsAttachment, ReportAttachmentType.Unknown, fileUsage.File.Name);
            }
            return result;
        }

        private bool TryHandleAsAttachment(FileUsage fileUsage, IDocumentProxy documentProxy, IDictionary<FileUsage, KELiteForm> attachments)
        {
            KELiteForm ndsAtthachmentForm;
            // The stream is disposed before the dictionary is updated, and a false result leaves
            // the dictionary unchanged. Each wrapper reaches this method at most once, so Add
            // never meets a duplicate key.
            using (var stream = documentProxy.Data.GetStream())
            {
                if (!formsClassification.IsNdsAttachment(stream, out ndsAtthachmentForm))
                {
                    return false;
                }
            }
            attachments.Add(fileUsage, ndsAtthachmentForm);
            return true;
        }

        private string FindFormname(KELiteDocument formatsDocument)
        {
            return formatsFormnameExtractor.FindFormname(formatsDocument);
        }

        private void FindAttachmentAndAddItToFileGroup(List<FileUsage> fileUsages, ReportAttachmentType reportAttachmentType, Directory reportFileDirectory, ReportFilesGroup reportFilesGroup, string attachmentsName)
        {
            // Matching compares File.Name ignoring case across all selected files, whether or not
            // they are already used.
            var foundAttachments = fileUsages.FindAll(f => f.File.Name.EqualsIgnoreCase(attachmentsName));
            var foundAttachmentsCount = foundAttachments.Count;
            // With no match, the file is looked for in the report's own directory: if it exists it
            // is attached, with no wrapper to mark, and otherwise a NotFoundAttachment problem is
            // recorded. With one match, that file is attached and marked used. With several, for
            // example two selected files from different folders with the attachment's name, all of
            // them are attached and marked, and a NeedsAttention problem is recorded.
            switch (foundAttachmentsCount)
            {
                case 0:
                    var file = reportFileDirectory.GetFile(attachmentsName);
                    if (file.Exists)
                    {
                        reportFilesGroup.Attachments.Add(new KeyValuePair<ReportAttachmentType, IFile>(reportAttachmentType, file));
                    }
                    else
                    {
                        reportFilesGroup.AddFileProblem(ReportFilesProblemType.NotFoundAttachment, reportAttachmentType, attachmentsName);
                    }
                    break;
                case 1:
                    foundAttachments[0].IsUsed = true;
                    reportFilesGroup.Attachments.Add(new KeyValuePair<ReportAttachmentType, IFile>(reportAttachmentType, foundAttachments[0].File));
                    break;
                default:
                    foreach (var foundAttachment in foundAttachments)
                    {
                        reportFilesGroup.Attachments.Add(new KeyValuePair<ReportAttachmentType, IFile>(reportAttachmentType, foundAttachment.File));
                        foundAttachment.IsUsed = true;
                    }
                    reportFilesGroup.AddFileProblem(ReportFilesProblemType.NeedsAttention, reportAttachmentType, attachmentsName);
                    break;
            }
        }

        private readonly IAttachmentFileNamesExtractor attachmentFileNamesExtractor;
        private readonly IFormatsFormnameExtractor formatsFormnameExtractor;
        private readonly IFormatsDocumentGetter formatsDocumentGetter;
        private readonly IFormsClassification formsClassification;
    }
}
