/*
 * Splits a set of selected files into submission groups. Each file gets one usage object, and xml
 * files that parse to Fns documents are keyed with their declared attachment names. Documents
 * named by no other document are top level; those among them that are formalized attachments are
 * set aside, and the rest become submission groups. Then the set-aside ones still unused, and
 * finally every file still unused, get groups of their own. The IsUsed flags set during each pass
 * decide what later passes see, so the three loops must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using KELite.Common.Tools.Extensions;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public class SubmissionFilesGrouper : ISubmissionFilesGrouper
    {
        public SubmissionFilesGrouper(
                [NotNull] ISubmissionAttachmentsFilenamesExtractor filenamesExtractor,
                [NotNull] IFormatsDocumentGetter formatsDocumentGetter,
                [NotNull] ISubmissionFilesGroupFactory filesGroupFactory,
                [NotNull] IFormsPropertiesExtractor formsPropertiesExtractor
            )
        {
            this.filenamesExtractor = filenamesExtractor ?? throw new ArgumentNullException(nameof(filenamesExtractor));
            this.formatsDocumentGetter = formatsDocumentGetter ?? throw new ArgumentNullException(nameof(formatsDocumentGetter));
            this.filesGroupFactory = filesGroupFactory ?? throw new ArgumentNullException(nameof(filesGroupFactory));
            this.formsPropertiesExtractor = formsPropertiesExtractor ?? throw new ArgumentNullException(nameof(formsPropertiesExtractor));
        }

        /// <summary>
        /// As an iterator, this method runs nothing, not even the null check, until the result is
        /// enumerated. Each new enumeration builds fresh usages and parses the files again.
        /// </summary>
        public IEnumerable<SubmissionFilesGroup> GroupFiles(IEnumerable<IFileProperties> fileProperties)
        {
            if (fileProperties == null)
            {
                throw new ArgumentNullException(nameof(fileProperties));
            }

            var fileUsages = fileProperties.Select(f => new SubmissionFileUsage(new Core.File(f.FilePath), f.PossibleDCType)).ToArray();
            var submissionFilesWithFormatsDocuments = GetParsedXmls(fileUsages);
            var submissionFilesWithAttachmentFilenames = GetAttachmentFilenames(submissionFilesWithFormatsDocuments);

            var topLevelSubmissions = GetTopLevelSubmissions(submissionFilesWithAttachmentFilenames);
            var formalizedAttachments = new List<KELiteTuple<SubmissionFileUsage, KELiteDocument>>();
            foreach (var submission in topLevelSubmissions)
            {
                var submissionFileUsage = submission.Key;
                var parsedSubmissionDocument = submissionFilesWithFormatsDocuments[submissionFileUsage];
                // A top-level formalized attachment is set aside here and grouped only after every
                // submission group has been produced.
                if (IsFormalizedAttachment(parsedSubmissionDocument))
                {
                    formalizedAttachments.Add(new KELiteTuple<SubmissionFileUsage, KELiteDocument>(submissionFileUsage, parsedSubmissionDocument));
                    continue;
                }

                yield return filesGroupFactory.CreateForSubmission(submissionFileUsage, parsedSubmissionDocument, fileUsages, submissionFilesWithAttachmentFilenames[submissionFileUsage]);
            }

            // Only the set-aside attachments that are still not marked used get a group here.
            foreach (var unusedFormalizedAttachment in formalizedAttachments.Where(x => !x.Item1.IsUsed))
            {
                yield return filesGroupFactory.CreateForUnusedFormalizedAttachment(unusedFormalizedAttachment);
            }

            // Every file not consumed by an earlier group becomes an UnknownFile group, including
            // non-xml files that no submission named.
            foreach (var unusedFile in fileUsages.Where(x => !x.IsUsed))
            {
                yield return filesGroupFactory.CreateForUnknownFile(unusedFile);
            }
        }

        private Dictionary<SubmissionFileUsage, KELiteFnsDocument> GetParsedXmls(SubmissionFileUsage[] fileUsages)
        {
            // Non-xml files, files that fail to parse and documents of other types stay out of the
            // dictionary, so they can only become attachments or unknown files.
            return fileUsages.Where(usage => usage.File.Extension.EqualsIgnoreCase("xml"))
                             .Select(usage => new KeyValuePair<SubmissionFileUsage, KELiteFnsDocument>(usage, formatsDocumentGetter.TryGet(usage.FileDocumentProxy) as KELiteFnsDocument))
                             .Where(x => x.Value != null)
                             .ToDictionary(x => x.Key, x => x.Value);
        }

        private Dictionary<SubmissionFileUsage, IEnumerable<SubmissionFileName>> GetAttachmentFilenames(Dictionary<SubmissionFileUsage, KELiteFnsDocument> fnsDocuments)
        {
            return fnsDocuments.ToDictionary(usageDocumentPair => usageDocumentPair.Key, usageDocumentPair => filenamesExtractor.ExtractFrom(usageDocumentPair.Value));
        }

        private IEnumerable<KeyValuePair<SubmissionFileUsage, IEnumerable<SubmissionFileName>>> GetTopLevelSubmissions(Dictionary<SubmissionFileUsage, IEnumerable<SubmissionFileName>> submissionFilesWithAttachmentFilenames)
        {
            var attachmentsFilenames = submissionFilesWithAttachmentFilenames.Values.SelectMany(x => x);
            // A document is top level when no attachment name from any parsed document, its own
            // included, matches its file name. Example: A.xml names B.xml and B.xml names C.xml.
            // Only A is top level, and C is never attached because B gets no group, so C ends up
            // as an unknown file.
            return submissionFilesWithAttachmentFilenames.Where(pair => !attachmentsFilenames.Any(attachmentName => attachmentName.Matches(pair.Key.File.Name)));
        }

        private bool IsFormalizedAttachment([NotNull] KELiteDocument document)
        {
            // A document counts as a formalized attachment when FindAttachmentForProperty returns
            // a non-null result for its Gfv.
            return formsPropertiesExtractor.FindAttachmentForProperty(document.Gfv) != null;
        }

        private readonly ISubmissionAttachmentsFilenamesExtractor filenamesExtractor;
        private readonly IFormatsDocumentGetter formatsDocumentGetter;
        private readonly ISubmissionFilesGroupFactory filesGroupFactory;
        private readonly IFormsPropertiesExtractor formsPropertiesExtractor;
    }
}
