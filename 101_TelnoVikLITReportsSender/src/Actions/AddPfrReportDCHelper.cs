/*
 * Adds a PFR report document circulation through AddBunchesForm, which is seeded with the given
 * files and checks bunches with the validator. When the form commits, the handler creates the DC
 * from the bunches and attachments. If a DC was returned, it removes the local copies of those
 * files, then selects the DC unless the caller asked not to.
 */
using System.Linq;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesRestrictions;
using TelnoVik.LIT.ReportsSender.AddPfrBunches;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class AddPfrReportDCHelper : AddDCsHelper
    {
        public AddPfrReportDCHelper(Form mainForm, ReportSenderCore reportSenderCore, LeftPanelPagesSwitcher leftPanelPagesSwitcher,
            IPfrBunchDescriptorFactory pfrBunchDescriptorFactory, IPfrBunchesValidator pfrBunchesValidator, IAddedFilesRemover addedFilesRemover)
            : base(mainForm, reportSenderCore, leftPanelPagesSwitcher)
        {
            this.pfrBunchDescriptorFactory = pfrBunchDescriptorFactory;
            this.pfrBunchesValidator = pfrBunchesValidator;
            this.addedFilesRemover = addedFilesRemover;
        }


        /// <summary>
        /// The handler runs only if the form raises OnCommit; ShowDialog blocks until the form
        /// closes.
        /// </summary>
        public override void Add(string[] initBunchesFiles, bool dontSelectAfterAdding = false)
        {
            var addBunchesForm = new AddBunchesForm(initBunchesFiles, pfrBunchDescriptorFactory, pfrBunchesValidator);
            addBunchesForm.OnCommit += (bunches, attachments) => 
            {
                var dc = ReportSenderCore.CreatePfrReportDC(bunches, attachments);
                // Files are handed to addedFilesRemover only when the core returned a DC, so a
                // null result leaves them on disk.
                if(dc != null)
                {
                    // Items whose LocalFileFullPath is null, empty or whitespace are left out of
                    // the removal.
                    var allFiles = bunches.Concat(attachments).Select(x => x.LocalFileFullPath).Where(x => !string.IsNullOrWhiteSpace(x));
                    addedFilesRemover.Remove(allFiles);
                }

                if(!dontSelectAfterAdding)
                    LeftPanelPagesSwitcher.SelectActiveDCs(DCType.PFRReport, new IPFRReportDC[] {dc});
            };
            addBunchesForm.ShowDialog(MainForm);
        }

        private readonly IPfrBunchDescriptorFactory pfrBunchDescriptorFactory;
        private readonly IPfrBunchesValidator pfrBunchesValidator;
        private readonly IAddedFilesRemover addedFilesRemover;
    }
}
