/*
 * Provides the standard search panel for PFR reports, with its controls laid out in the designer
 * partial. The constructor creates the archive-option filter once. GetFilters then returns it with
 * the status, organization, UPFR-code, form-name and reporting-period filters. When the data
 * provider activates, the organization control receives the full account list. Pressing Enter in
 * the UPFR code box starts a search.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.PfrReport
{
    public partial class PfrSearchViewStandart : SearchViewStandart
    {
        private readonly ArchiveOptionFilter archiveOptionFilter;

        public PfrSearchViewStandart()
        {
            InitializeComponent();

            // Has to come after InitializeComponent, which creates archiveOptionComboBox.
            archiveOptionFilter = new ArchiveOptionFilter(archiveOptionComboBox);
        }

        public override void Activate()
        {
            base.Activate();

            // Puts focus on the organization control each time the view is activated.
            pfrRegNumberFilterControl.Select();
        }

        public UserControl UserControl { get { return this; } }

        /// <summary>
        /// The archive-option filter and the organization control are reused on every call, while
        /// the status, code, form and period filters are newly created each time.
        /// </summary>
        protected override IUIFilter[] GetFilters()
        {
            var filters = new List<IUIFilter>();

            filters.Add(archiveOptionFilter);
            filters.Add(new PfrReportDCStatusFilter(comboBoxStatus));
            filters.Add(pfrRegNumberFilterControl);
            filters.Add(new TextFilterProviderValues(searchDataProvider, synchronizationContext, comboBoxUpfrCode, "любой", LikeCase.Normal, LikeMode.Normal, PFRInspection.UpfrCodeField));
        
            filters.Add(new PfrFormNameFilter(comboBoxFormName));

            var periodFilter = new PeriodFilter(periodControl, startField, finishField);
            filters.Add(periodFilter);
            return filters.ToArray();
        }

        protected override void searchDataProvider_Activated(IDCDataProvider dataProvider)
        {
            // Reads accounts through the searchDataProvider field rather than the dataProvider
            // argument.
            pfrRegNumberFilterControl.SetAccounts(searchDataProvider.GetAllAccounts());
        }

        /// <summary>
        /// Wired only to comboBoxUpfrCode in the designer, so Enter in that box calls RunSearch.
        /// </summary>
        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                RunSearch();
        }

        private static readonly Field startField = PFRReportDC.PeriodOtchStartField;
        private static readonly Field finishField = PFRReportDC.PeriodOtchFinishField;
    }

    /// <summary>
    /// Gives a named non-generic type that the designer partial instantiates and
    /// PfrReportDCStatusFilter takes as its combo box.
    /// </summary>
    public class ComboBoxPfrReportDCStatus : ComboBoxUserFriendly<PFRReportDCStatus>
    {
    }
}
