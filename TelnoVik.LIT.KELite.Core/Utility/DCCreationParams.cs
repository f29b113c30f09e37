// TelnoVik.LIT.KELite.Core.Utility: the files a tax report or a submission of documents is made from.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Tool.ReportAttachments;

namespace TelnoVik.LIT.KELite.Core.Utility
{
    public abstract class DCCreationParams
    {
        protected DCCreationParams(IFileDocumentProxy mainFile, IFileDocumentProxy documentFile, IEnumerable<IFileDocumentProxy> attachments)
        {
            MainFile = mainFile ?? throw new ArgumentNullException(nameof(mainFile));
            DocumentFile = documentFile;
            Attachments = attachments?.ToArray() ?? new IFileDocumentProxy[0];
        }

        /// <summary>The report (or the submission's inventory) itself.</summary>
        public IFileDocumentProxy MainFile { get; }
        /// <summary>A document that goes with it as a file of its own; null when there is none.</summary>
        public IFileDocumentProxy DocumentFile { get; }
        public IFileDocumentProxy[] Attachments { get; }
    }

    public class FnsDCCreationParams : DCCreationParams
    {
        public FnsDCCreationParams(IFileDocumentProxy mainFile, IFileDocumentProxy documentFile, IEnumerable<IFileDocumentProxy> attachments)
            : base(mainFile, documentFile, attachments)
        {
        }

        /// <summary>The files of a report as they were grouped: the report and the attachments it names, each with its kind.</summary>
        public FnsDCCreationParams(IFile mainFile, IFile documentFile, IEnumerable<KeyValuePair<ReportAttachmentType, IFile>> attachments)
            : base(ProxyOf(mainFile), documentFile == null ? null : ProxyOf(documentFile), attachments?.Select(attachment => ProxyOf(attachment.Value)))
        {
        }

        private static IFileDocumentProxy ProxyOf(IFile file) => new FileDocumentProxy((file ?? throw new ArgumentNullException(nameof(file))).FullPath);
    }

    public class Fns534SubmissionDCCreationParams : DCCreationParams
    {
        public Fns534SubmissionDCCreationParams(IFileDocumentProxy mainFile, IFileDocumentProxy documentFile, IEnumerable<IFileDocumentProxy> attachments)
            : base(mainFile, documentFile, attachments)
        {
        }
    }
}
