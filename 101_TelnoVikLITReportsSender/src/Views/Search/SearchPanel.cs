/*
 * A WinForms panel that lets the user pick a document circulation type and shows the search view
 * for that type. At construction it fills the type combo box from search-enabled presentations and
 * builds one SearchItem per presentation whose type has a panel factory. Init must then hook
 * provider activation, initialize and dock each panel, and create the switcher. The selection
 * handler needs that switcher, so Init has to run before the control loads. Selecting a type
 * updates the caption, raises DCTypeSelected and switches to that type's view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Views.Search.Fns;
using TelnoVik.LIT.ReportsSender.Views.Search.Fns534Submission;
using TelnoVik.LIT.ReportsSender.Views.Search.FssReport;
using TelnoVik.LIT.ReportsSender.Views.Search.Ion;
using TelnoVik.LIT.ReportsSender.Views.Search.PfrReport;
using TelnoVik.LIT.ReportsSender.Views.Search.SfrReport;
using TelnoVik.LIT.ReportsSender.Views.Search.StatReport;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    public class SearchPanel : UserControl, IDataProviderControl
    {
        public SearchPanel(ISessionContainerFactory sessionContainerFactory, [NotNull] IDCPresentationFactory presentationFactory, [NotNull] ISynchronizationContext uiContext,
                           IReportsSenderSettingsProvider reportsSenderSettingsProvider)
        {
            InitializeComponent();
            InitComboDCType(presentationFactory);
            // Setting index 0 on Load fires the selection handler, which sets dcType and shows the
            // first view. This needs at least one combo item and a switcher already created by
            // Init.
            Load += (sender, args) => { comboBoxDCType.SelectedIndex = 0; };
            // Items are built from all presentations, not only search-enabled ones, so a type can
            // have a view even when it is missing from the combo box.
            searchItems = CreateSearchItems(sessionContainerFactory, presentationFactory, uiContext, reportsSenderSettingsProvider);
        }

        public DCDataProvider DataProvider
        {
            get { return GetSearchDataProvider(); }
        }

        public void Init([NotNull] ISynchronizationContext synchronizationContext)
        {
            // Each provider's Activated event is hooked, its panel is initialized with that
            // provider, and the panel's control is docked into the content panel.
            foreach(var searchItem in searchItems)
            {
                var searchDataProvider = searchItem.Provider;
                BindProvider(searchDataProvider);
                searchItem.Panel.Initialize(searchDataProvider, synchronizationContext);
                AddSearchView(searchItem.Panel.UserControl);
            }

            // The switcher receives the full item list only after every view has been added.
            switcher = new SearchItemsSwitcher(searchItems);
        }

        public event DCTypeSelectedDelegate DCTypeSelected;

        public void ForeachProvider(Action<SearchDataProvider> action)
        {
            foreach(var searchItem in searchItems)
                action(searchItem.Provider);
        }

        public void SetDCType(DCType type)
        {
            // The type is chosen through the combo box, so a resulting selection change runs the
            // same handler as a user choice.
            comboBoxDCType.SelectLastItemBy(type);
        }

        /// <summary>
        /// Holds the type set by the last selection change, and the default DCType value before any
        /// selection.
        /// </summary>
        public DCType DCType { get { return dcType; } }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            panel1 = new Panel();
            labelCaption = new Label();
            comboBoxDCType = new ComboBoxDCType();
            labelArea = new Label();
            panel = new Panel();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(labelCaption);
            panel1.Controls.Add(comboBoxDCType);
            panel1.Controls.Add(labelArea);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(260, 48);
            panel1.TabIndex = 3;
            // 
            // labelCaption
            // 
            labelCaption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelCaption.Font = new Font("Microsoft Sans Serif", 10.5f, FontStyle.Bold, GraphicsUnit.Point, 204);
            labelCaption.Location = new Point(5, 2);
            labelCaption.Name = "labelCaption";
            labelCaption.Size = new Size(252, 19);
            labelCaption.TabIndex = 37;
            labelCaption.Text = "Поиск";
            // 
            // comboBoxDCType
            // 
            comboBoxDCType.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            comboBoxDCType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxDCType.FormattingEnabled = true;
            comboBoxDCType.Location = new Point(107, 26);
            comboBoxDCType.Name = "comboBoxDCType";
            comboBoxDCType.Size = new Size(147, 21);
            comboBoxDCType.TabIndex = 1;
            comboBoxDCType.SelectedIndexChanged += comboBoxDCType_SelectedIndexChanged;
            // 
            // labelArea
            // 
            labelArea.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelArea.AutoSize = true;
            labelArea.Location = new Point(6, 28);
            labelArea.Name = "labelArea";
            labelArea.Size = new Size(92, 13);
            labelArea.TabIndex = 0;
            labelArea.Text = "Область поиска:";
            // 
            // panel
            // 
            panel.Dock = DockStyle.Fill;
            panel.Location = new Point(0, 48);
            panel.Name = "panel";
            panel.Size = new Size(260, 352);
            panel.TabIndex = 4;
            // 
            // SearchPanel
            // 
            Controls.Add(panel);
            Controls.Add(panel1);
            Name = "SearchPanel";
            Size = new Size(260, 400);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        private List<SearchItem> CreateSearchItems(ISessionContainerFactory sessionContainerFactory, IDCPresentationFactory presentationFactory,
                                                   ISynchronizationContext uiContext, IReportsSenderSettingsProvider reportsSenderSettingsProvider)
        {
            var result = new List<SearchItem>();
            foreach(var presentation in presentationFactory.GetAll())
            {
                // Presentations whose type has no entry in searchPanelFactories are skipped. The
                // factory is called here, so each item gets its own new panel.
                if(searchPanelFactories.TryGetValue(presentation.DCType, out var factory))
                    result.Add(new SearchItem(uiContext, presentation, reportsSenderSettingsProvider, sessionContainerFactory, factory()));
            }
            return result;
        }

        private void BindProvider(IDCDataProvider searchDataProvider)
        {
            searchDataProvider.Activated += searchDataProvider_Activated;
        }

        private void AddSearchView([NotNull] Control searchView)
        {
            searchView.Dock = DockStyle.Fill;
            panel.Controls.Add(searchView);
        }

        private void InitComboDCType(IDCPresentationFactory dcPresentationFactory)
        {
            comboBoxDCType.Items.Clear();
            foreach(var presentation in dcPresentationFactory.GetAll())
            {
                // Only search-enabled presentations are listed, in GetAll order, each showing
                // Title and carrying its DCType.
                if(!presentation.SearchEnabled)
                    continue;

                comboBoxDCType.Add(presentation.Title, presentation.DCType);
            }
        }

        private void searchDataProvider_Activated(IDCDataProvider dataProvider)
        {
            // Activation of any provider re-shows the view of the currently selected type, not
            // that of the provider that fired.
            ActivateView();
        }

        private void comboBoxDCType_SelectedIndexChanged(object sender, EventArgs e)
        {
            dcType = this.comboBoxDCType.GetFirstValueForSelectedItem();
            labelCaption.Text = GetCaption(dcType);

            // Subscribers are notified before the view is switched.
            if(DCTypeSelected != null)
                DCTypeSelected(dcType);

            ActivateView();
        }

        private void ActivateView()
        {
            switcher.Switch(dcType);
        }

        [NotNull]
        private SearchDataProvider GetSearchDataProvider()
        {
            // A selected type with no factory entry has no search item, so reading DataProvider
            // then throws.
            var searchItem = searchItems.Find(item => item.Presentation.DCType == dcType);
            if(searchItem == null)
                throw new ArgumentOutOfRangeException("dcType", String.Format("Для типа документооборота \"{0}\" не реализован поиск.", dcType));
            return searchItem.Provider;
        }

        private static string GetCaption(DCType dcType)
        {
            // Types without a caption here get a generic text instead of an error.
            switch(dcType)
            {
            case DCType.FNS:
                return "Поиск по отчетам ФНС:";
            case DCType.ION:
                return "Поиск по запросам ИОН:";
            case DCType.PFR:
                return "Поиск по сведениям ПФР:";
            case DCType.ROSSTAT:
                return "Поиск по отчетам Росстат:";
            case DCType.FSS:
                return "Поиск по отчетам ФСС:";
            case DCType.FNS534SUBMISSION:
                return "Поиск по представлениям ФНС:";
            case DCType.SFR:
                return "Поиск по отчетам СФР:";
            default:
                return "Неизвестный поиск";
            }
        }

        /// <summary>
        /// FNS and PFR get composite panels with standard and advanced views, and the other listed
        /// types get a single standard view. As a field initializer it is filled before the
        /// constructor body calls CreateSearchItems, and the lambdas delay building the views until
        /// then.
        /// </summary>
        private readonly Dictionary<DCType, Func<ISearchPanel>> searchPanelFactories = new Dictionary<DCType, Func<ISearchPanel>>
            {
                {DCType.FNS, () => new CompositeSearchPanel(new FnsSearchViewStandart(), new FnsSearchViewAdvanced())},
                {DCType.PFR, () => new CompositeSearchPanel(new PfrSearchViewStandart(), new PfrSearchViewAdvanced())},
                {DCType.ION, () => new SimpleSearchPanel(new FnsIonSearchViewStandart())},
                {DCType.ROSSTAT, () => new SimpleSearchPanel(new StatReportSearchViewStandart())},
                {DCType.FSS, () => new SimpleSearchPanel(new FssReportSearchViewStandart())},
                {DCType.FNS534SUBMISSION, () => new SimpleSearchPanel(new Fns534SubmissionSearchViewStandart())},
                {DCType.SFR, () => new SimpleSearchPanel(new SfrSearchViewStandart())},
            };

        private System.ComponentModel.Container components;
        private Label labelCaption;
        private Label labelArea;
        private Panel panel1;
        private Panel panel;
        private ComboBoxDCType comboBoxDCType;
        private DCType dcType;
        private SearchItemsSwitcher switcher;
        /// <summary>
        /// Fixed at construction, in the order of presentationFactory.GetAll.
        /// </summary>
        private readonly List<SearchItem> searchItems;

        public delegate void DCTypeSelectedDelegate(DCType dcType);
    }
}
