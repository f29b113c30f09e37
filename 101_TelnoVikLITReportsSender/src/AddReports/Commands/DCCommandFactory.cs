/*
 * Builds the add commands for three families of input files sorted by possible DC type: FNS
 * reports, PFR reports and FNS 534 submissions. Each method fetches the matching DC core from the
 * supplied core and takes its file list out of the map. It then either builds the commands itself
 * or delegates to a more specific factory. The FNS and submission paths show a modal wait form
 * over the main form while files are processed, and yield no commands unless that dialog ends with
 * OK. The PFR path groups and validates files directly, with no dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using log4net;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Manager;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.Formats;
using TelnoVik.LIT.ReportsSender.Actions.ReportGrouping;
using TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;
using TelnoVik.LIT.ReportsSender.AddReports.Tools.Pfr;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands
{
    public class DCCommandFactory : IDCCommandFactory
    {
        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException before
        /// anything is stored.
        /// </summary>
        public DCCommandFactory(
            [NotNull] IReportsGrouper reportsGrouper,
            [NotNull] ISessionContainerFactory sessionContainerFactory,
            [NotNull] IFnsReportConstraintsChecker fnsReportConstraintsChecker,
            [NotNull] IWarrantDBCacheItemFactory warrantDBCacheItemFactory,
            [NotNull] IKELiteDocumentsCreator keLiteDocumentsCreator,
            [NotNull] IAddedFilesRemover addedFilesRemover,
            [NotNull] IBunchGroupChecker bunchGroupChecker,
            [NotNull] IBunchGroupDescriptionFactory bunchGroupDescriptionFactory,
            [NotNull] IBunchGroupFormNamesExtractor bunchGroupFormNamesExtractor,
            [NotNull] IBunchGroupFileNamesExtractor bunchGroupFileNamesExtractor,
            [NotNull] ISubmissionAdditionCommandsFactory submissionAdditionCommandsFactory)
        {
            if(reportsGrouper == null)
                throw new ArgumentNullException("reportsGrouper");
            if(sessionContainerFactory == null)
                throw new ArgumentNullException("sessionContainerFactory");
            if(fnsReportConstraintsChecker == null)
                throw new ArgumentNullException("fnsReportConstraintsChecker");
            if(keLiteDocumentsCreator == null)
                throw new ArgumentNullException("keLiteDocumentsCreator");
            if(addedFilesRemover == null)
                throw new ArgumentNullException("addedFilesRemover");
            if(bunchGroupChecker == null)
                throw new ArgumentNullException("bunchGroupChecker");
            if(bunchGroupDescriptionFactory == null)
                throw new ArgumentNullException("bunchGroupDescriptionFactory");
            if(bunchGroupFormNamesExtractor == null)
                throw new ArgumentNullException("bunchGroupFormNamesExtractor");
            if(bunchGroupFileNamesExtractor == null)
                throw new ArgumentNullException("bunchGroupFileNamesExtractor");
            if(submissionAdditionCommandsFactory == null)
                throw new ArgumentNullException("submissionAdditionCommandsFactory");
            if(warrantDBCacheItemFactory == null)
                throw new ArgumentNullException("warrantDBCacheItemFactory");

            this.reportsGrouper = reportsGrouper;
            this.sessionContainerFactory = sessionContainerFactory;
            this.fnsReportConstraintsChecker = fnsReportConstraintsChecker;
            this.keLiteDocumentsCreator = keLiteDocumentsCreator;
            this.addedFilesRemover = addedFilesRemover;
            this.bunchGroupChecker = bunchGroupChecker;
            this.bunchGroupDescriptionFactory = bunchGroupDescriptionFactory;
            this.bunchGroupFormNamesExtractor = bunchGroupFormNamesExtractor;
            this.bunchGroupFileNamesExtractor = bunchGroupFileNamesExtractor;
            this.submissionAdditionCommandsFactory = submissionAdditionCommandsFactory;
            this.warrantDBCacheItemFactory = warrantDBCacheItemFactory;
        }

        public IEnumerable<IAddDCCommand> CreateFnsDCAddCommands(IKELiteCore core, MainForm mainForm, IDictionary<PossibleDCType, List<IFileProperties>> map, IAddDocumentExceptionHandlerSelector addDocumentExceptionSelector)
        {
            if (core == null)
                throw new ArgumentNullException("core");

            if (mainForm == null)
                throw new ArgumentNullException("mainForm");

            if (map == null)
                throw new ArgumentNullException("map");

            if(addDocumentExceptionSelector == null)
                throw new ArgumentNullException("addDocumentExceptionSelector");
            
            // The FNS core is resolved once per call and handed to the inner command factory.
            var fnsReportCore = core.GetDCCore<IFnsCore>();

            // The handler selected for DCType.Fns is handed to the inner factory together with the
            // other shared dependencies.
            var addDocumentExceptionHandler = addDocumentExceptionSelector.SelectFor(DCType.Fns);
            
            var createDCCommandFactory = new AddFnsReportDCCommandFactory(this.sessionContainerFactory, fnsReportCore, fnsReportConstraintsChecker, addDocumentExceptionHandler, warrantDBCacheItemFactory, keLiteDocumentsCreator, addedFilesRemover);

            // The 2015 and 2016 report files go through the same grouping in one pass. The map
            // must hold both keys, because the dictionary indexer throws KeyNotFoundException for
            // a missing one; an empty list for a key simply adds nothing.
            var filesToProcess = map[PossibleDCType.Fns2015Report].Concat(map[PossibleDCType.Fns2016Report]).ToArray();
            // Grouping and command creation run inside GetCommandsCommand while the wait form is
            // shown; the form exposes that command's result once it closes.
            var форма = new WaitForm<List<IAddDCCommand>>(new GetCommandsCommand("Обработка файлов...", reportsGrouper,
                                                                                 filesToProcess,
                                                                                 createDCCommandFactory));

            // Any dialog result other than OK, such as a cancel, discards the work and returns an
            // empty list rather than null.
            if (форма.ShowDialog(mainForm) != System.Windows.Forms.DialogResult.OK)
                return new List<IAddDCCommand>();

            return форма.CommandResult;
        }

        public IEnumerable<IAddDCCommand> CreatePfrDCAddCommands(IKELiteCore core, IDictionary<PossibleDCType, List<IFileProperties>> map, IAddDocumentExceptionHandlerSelector addDocumentExceptionSelector)
        {
            if (core == null)
                throw new ArgumentNullException("core");

            if (map == null)
                throw new ArgumentNullException("map");
            
            if(addDocumentExceptionSelector == null)
                throw new ArgumentNullException("addDocumentExceptionSelector");

            // Resolved from the global container instance on each call instead of being injected
            // through the constructor.
            var pfrBunchGroupProcessor = KEContainer.Instance.Get<IPfrBunchGroupProcessor>();

            // Only paths are kept: each file property becomes a new Core.File built from its
            // FilePath.
            var commonFiles = map[PossibleDCType.PfrReport].Select(@file => new Core.File(@file.FilePath)).ToList();
            var groups = pfrBunchGroupProcessor.BuildGroups(commonFiles);
            // Validation runs eagerly, before any command exists, so an invalid grouping surfaces
            // from this method rather than when a command executes.
            pfrBunchGroupProcessor.ValidateGroups(groups);

            var pfrDCCore = core.GetDCCore<PfrCore>();

            var addDocumentExceptionHandler = addDocumentExceptionSelector.SelectFor(DCType.Pfr);
            // The PFR-specific handler wraps the general handler selected for DCType.Pfr, and the
            // creator receives both.
            var pfrDCCreationExceptionHandler = new PfrDCCreationExceptionHandler(pfrDCCore, addDocumentExceptionHandler);
            
            // One creator instance is shared by every command returned below.
            var pfrDCCreator = new PfrDCCreator(pfrDCCore, bunchGroupChecker, addedFilesRemover, addDocumentExceptionHandler, pfrDCCreationExceptionHandler);
            // The Select is lazy: commands are constructed only when the caller enumerates the
            // result. Enumerating it twice builds a fresh set of commands over the same groups and
            // creator.
            return groups.Select(x => new AddPfrReportDCCommand(x, pfrDCCreator, bunchGroupDescriptionFactory, bunchGroupFormNamesExtractor, bunchGroupFileNamesExtractor));
        }

        /// <summary>
        /// Unlike the other two methods, this one takes no exception handler selector. Each
        /// submission command instead receives the addition wrapper from the submission addition
        /// factory.
        /// </summary>
        public IEnumerable<IAddDCCommand> CreateFns534SubmissionDCAddCommands(IKELiteCore core, MainForm mainForm, IDictionary<PossibleDCType, List<IFileProperties>> map)
        {
            if(core == null)
                throw new ArgumentNullException("core");

            if (mainForm == null)
                throw new ArgumentNullException("mainForm");

            if (map == null)
                throw new ArgumentNullException("map");

            var submissionCore = core.GetDCCore<IFns534SubmissionDCCore>();
            // Only files classified as Fns2017Submission are passed on; grouping, the wait form
            // and command creation happen in the submission addition factory.
            var filePropertiesToProcess = map[PossibleDCType.Fns2017Submission];

            return submissionAdditionCommandsFactory.CreateAdditionCommandsFor(filePropertiesToProcess, mainForm, submissionCore);
        }

        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly IReportsGrouper reportsGrouper;
        private readonly IFnsReportConstraintsChecker fnsReportConstraintsChecker;
        private readonly IKELiteDocumentsCreator keLiteDocumentsCreator;
        private readonly IAddedFilesRemover addedFilesRemover;
        private readonly IBunchGroupChecker bunchGroupChecker;
        private readonly IBunchGroupDescriptionFactory bunchGroupDescriptionFactory;
        private readonly IBunchGroupFormNamesExtractor bunchGroupFormNamesExtractor;
        private readonly IBunchGroupFileNamesExtractor bunchGroupFileNamesExtractor;
        private readonly ISubmissionAdditionCommandsFactory submissionAdditionCommandsFactory;
        private readonly IWarrantDBCacheItemFactory warrantDBCacheItemFactory;
    }
}
