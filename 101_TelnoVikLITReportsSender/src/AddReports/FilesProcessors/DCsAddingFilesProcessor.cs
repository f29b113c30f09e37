/*
 * Turns a set of chosen paths into docflows and then points the left panel at them. Process does
 * nothing while embargo mode is on. Otherwise it analyzes the paths behind a modal wait form,
 * groups the resulting file properties by possible docflow type, asks the report sender core to
 * create docflows from the groups, and then may switch the left panel page. Only an
 * UnauthorizedAccessException from the creation and panel steps is caught; it is shown to the user
 * with the main form as owner, and the analysis step is outside that try block.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrSubjectsDetecting;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.Actions;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors
{
    // ReSharper disable once ClassNeverInstantiated.Global
    [UsedImplicitly]
    public class DCsAddingFilesProcessor : IDCsAddingFilesProcessor
    {
        private readonly IEmbargoDetector embargoDetector;
        private readonly IPathsProcessor pathsProcessor;
        private readonly IFilesAnalyzer filesAnalyzer;
        private readonly IDCsAddingFilesGrouper dcsAddingFilesGrouper;
        private readonly ReportSenderCore reportSenderCore;
        private readonly ILeftPanelDCTypeDetector leftPanelDCTypeDetector;
        private readonly LeftPanelPagesSwitcher leftPanelPagesSwitcher;
        private readonly MainForm mainForm;

        public DCsAddingFilesProcessor([NotNull] IEmbargoDetector embargoDetector,
                                       [NotNull] IPathsProcessor pathsProcessor,
                                       [NotNull] IFilesAnalyzer filesAnalyzer,
                                       [NotNull] IDCsAddingFilesGrouper dcsAddingFilesGrouper,
                                       [NotNull] ReportSenderCore reportSenderCore,
                                       [NotNull] ILeftPanelDCTypeDetector leftPanelDCTypeDetector,
                                       [NotNull] LeftPanelPagesSwitcher leftPanelPagesSwitcher,
                                       [NotNull] MainForm mainForm)
        {
            this.embargoDetector = embargoDetector ?? throw new ArgumentNullException(nameof(embargoDetector));
            this.pathsProcessor = pathsProcessor ?? throw new ArgumentNullException(nameof(pathsProcessor));
            this.filesAnalyzer = filesAnalyzer ?? throw new ArgumentNullException(nameof(filesAnalyzer));
            this.dcsAddingFilesGrouper = dcsAddingFilesGrouper ?? throw new ArgumentNullException(nameof(dcsAddingFilesGrouper));
            this.reportSenderCore = reportSenderCore ?? throw new ArgumentNullException(nameof(reportSenderCore));
            this.leftPanelDCTypeDetector = leftPanelDCTypeDetector ?? throw new ArgumentNullException(nameof(leftPanelDCTypeDetector));
            this.leftPanelPagesSwitcher = leftPanelPagesSwitcher ?? throw new ArgumentNullException(nameof(leftPanelPagesSwitcher));
            this.mainForm = mainForm ?? throw new ArgumentNullException(nameof(mainForm));
        }

        public void Process([NotNull] string[] paths)
        {
            if (paths == null)
                throw new ArgumentNullException(nameof(paths));

            // Checked before any analysis, so in embargo mode no wait form appears and nothing is
            // created.
            if (embargoDetector.InEmbargoMode)
                return;

            // A wait dialog that does not end with OK yields an empty list, and the steps below
            // still run with every group empty.
            var analyzedFiles = Analyze(paths);
            var filesfilesByPossibleDCType = dcsAddingFilesGrouper.GroupByPossibleDCType(analyzedFiles);
            try
            {
                // The created docflows are passed on so the panel switcher can select exactly the
                // ones made by this call.
                var dcs = reportSenderCore.CreateDCs(filesfilesByPossibleDCType);
                TrySwitchDCTypePanel(analyzedFiles, dcs);
            }
            catch (UnauthorizedAccessException e)
            {
                ErrorInfoForm.ShowException("Ошибка при открытии файлов.", e, mainForm);
            }
        }

        /// <summary>
        /// The wait form runs the command and exposes its result. Only the values of the
        /// file-to-properties map are kept, so each analyzed file contributes one entry.
        /// </summary>
        private ICollection<IFileProperties> Analyze(string[] paths)
        {
            var waitForm = new WaitForm<IDictionary<IFile, IFileProperties>>(new AnalyzeFilesCommand(paths, pathsProcessor, filesAnalyzer));
            if (waitForm.ShowDialog(mainForm) != DialogResult.OK)
            {
                return new List<IFileProperties>();
            }
            return waitForm.CommandResult.Values;
        }

        /// <summary>
        /// The panel switches only when all recognized non-warrant files share one type and that
        /// type does not map to DCType.PFR. For example, files that are all Fns2016Report give
        /// DCType.Fns, and the created docflows are selected on that page. A mix of two types gives
        /// null and leaves the panel as it is.
        /// </summary>
        private void TrySwitchDCTypePanel(ICollection<IFileProperties> collection, IList<IDC> dcs)
        {
            var possibleDCType = leftPanelDCTypeDetector.TryDetect(collection);

            if (possibleDCType.HasValue && possibleDCType != DCType.PFR)
                leftPanelPagesSwitcher.SelectActiveDCs(possibleDCType.Value, dcs);
        }

        /// <summary>
        /// The work done behind the wait form: it expands the paths into files and analyzes them,
        /// returning the properties for each file.
        /// </summary>
        private class AnalyzeFilesCommand : KELite.Tools.Commands.CommandWithResult<IDictionary<IFile, IFileProperties>>
        {
            private readonly string[] paths;
            private readonly IPathsProcessor pathsProcessor;
            private readonly IFilesAnalyzer filesAnalyzer;

            public AnalyzeFilesCommand([NotNull] string[] paths,
                                       [NotNull] IPathsProcessor pathsProcessor,
                                       [NotNull] IFilesAnalyzer filesAnalyzer)
                : base("Обработка файлов...")
            {
                this.paths = paths ?? throw new ArgumentNullException(nameof(paths));
                this.pathsProcessor = pathsProcessor ?? throw new ArgumentNullException(nameof(pathsProcessor));
                this.filesAnalyzer = filesAnalyzer ?? throw new ArgumentNullException(nameof(filesAnalyzer));
            }

            protected override IDictionary<IFile, IFileProperties> ExecuteInternal()
            {
                var files = pathsProcessor.GetFilesFrom(paths);
                return filesAnalyzer.Analyze(files);
            }
        }
    }
}
