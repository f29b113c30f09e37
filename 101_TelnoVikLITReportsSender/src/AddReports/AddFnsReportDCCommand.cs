/*
 * Wraps one FNS report file group as a command that creates a document circulation (DC) from it
 * and, once a DC exists, deletes the source files. The constructor precomputes the form names and
 * file paths that callers read before running. Execute runs CreateDC through the exception
 * handler. Any AddDocumentException that escapes is passed to TryHandleDocumentException together
 * with whatever DC was set, and it is rethrown if the handler declines it. CreateDC assigns DC in
 * a finally block, so DC also reflects a DC produced by a creation call that then threw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Service.Manager;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports
{
    public class AddFnsReportDCCommand : Command, IAddDCCommand
    {
        public AddFnsReportDCCommand(
            [NotNull] IFnsCore fnsCore,
            [NotNull] IFnsReportConstraintsChecker constraintsChecker,
            [NotNull] IAddDocumentExceptionHandler exceptionHandler,
            [NotNull] ReportFilesGroup group,
            [NotNull] IAddedFilesRemover addedFilesRemover)
            : base(group.MainFile.Name ?? "")
        {
            if (fnsCore == null)
                throw new ArgumentNullException("fnsCore");
            if (constraintsChecker == null)
                throw new ArgumentNullException("constraintsChecker");
            if (exceptionHandler == null)
                throw new ArgumentNullException("exceptionHandler");
            if (group == null)
                throw new ArgumentNullException("group");
            if (addedFilesRemover == null)
                throw new ArgumentNullException("addedFilesRemover");

            this.fnsCore = fnsCore;
            this.constraintsChecker = constraintsChecker;
            this.exceptionHandler = exceptionHandler;
            this.group = group;
            this.addedFilesRemover = addedFilesRemover;

            // FormNames holds one entry or none: a null, empty or whitespace form name gives an
            // empty array rather than an array containing a blank.
            FormNames = !string.IsNullOrWhiteSpace(group.ReportFormname) ? new[] { group.ReportFormname } : new string[0];
            // The main file path comes first, then one path per attachment value, in the
            // attachments' enumeration order. For example, a main file with two attachments gives
            // three paths, so FilesCount is 3.
            FileNames = new[] { group.MainFile.FullPath }
                .Concat(group.Attachments.Select(x => x.Value.FullPath))
                .ToArray();
            // DC stays null until CreateDC assigns it, so a failure before creation leaves the
            // exception handler with a null DC.
            DC = null;
        }

        public override void Execute()
        {
            // Only AddDocumentException is captured here. Any other exception type propagates
            // straight out of Execute without reaching TryHandleDocumentException.
            AddDocumentException addDocumentException = null;
            try
            {
                exceptionHandler.RunDcCommand(CreateDC);
            }
            catch (AddDocumentException ex)
            {
                addDocumentException = ex;
            }
            finally
            {
                if (addDocumentException != null)
                {
                    // DC may still be null here if the constraint check or the creation call
                    // failed before any DC was produced.
                    if (!exceptionHandler.TryHandleDocumentException(DC, addDocumentException))
                        throw addDocumentException;
                }
            }
        }

        public string[] FormNames { get; private set; }
        public string[] FileNames { get; private set; }
        public IDC DC { get; private set; }
        public string SuccessResultMessage { get { return "Отчет успешно добавлен"; } }
        public string ErrorResultMessage { get { return "Документ не добавлен."; } }
        public int FilesCount { get { return FileNames.Length; } }
        public DCType? DCTypeToAdd { get { return DCType.Report; } }
        public PossibleDCType PossibleDCType { get { return group.MainFilePossibleDCType; } }

        private void CreateDC()
        {
            // The group is checked before anything is created. If this throws, CreateDCFromFile
            // never runs and DC stays null.
            constraintsChecker.CheckReportFilesGroupProblems(@group);

            var parameters = new FnsDCCreationParams(group.MainFile, null, group.Attachments);

            IFns534ReportDC fns534ReportDC = null;
            try
            {
                fnsCore.CreateDCFromFile(parameters, out fns534ReportDC);
            }
            finally
            {
                // Because out arguments are passed by reference, a DC assigned by CreateDCFromFile
                // before it throws is still captured here and published through DC.
                DC = fns534ReportDC;
                if (DC != null)
                {
                    // The files are removed whenever a DC exists, even if the creation call then
                    // threw. Whether anything is actually deleted depends on the remover.
                    addedFilesRemover.Remove(FileNames);
                }
            }
        }

        private readonly ReportFilesGroup group;
        private readonly IAddedFilesRemover addedFilesRemover;
        private readonly IFnsReportConstraintsChecker constraintsChecker;
        private readonly IFnsCore fnsCore;
        private readonly IAddDocumentExceptionHandler exceptionHandler;
    }
}
