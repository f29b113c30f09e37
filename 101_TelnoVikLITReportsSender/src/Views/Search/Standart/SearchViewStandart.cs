/*
 * A reusable WinForms search panel: subclasses supply UI filters, and the Search and Clean buttons
 * combine or reset them before asking the search data provider to find. Initialize must run first,
 * because the filter list is filled only when the provider raises ParentDataProviderChanged, which
 * calls the overridable GetFilters. A search commits every filter, then joins their database
 * expressions with AND and passes them to SearchDataProvider.Find. The file also defines an
 * archive-status combo box and filter that turn the active/archived choice into a condition on the
 * IsArchived field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Standart
{
    public class SearchViewStandart : UserControl, ISearchControl
    {
        private Button buttonClean;
        private Button buttonSearch;
        private Container components;
        /// <summary>
        /// Empty until searchDataProvider_Initialized appends the result of GetFilters; Activate,
        /// RunSearch and CleanFilters all iterate this list.
        /// </summary>
        private readonly List<IUIFilter> filters = new List<IUIFilter>();
        protected SearchDataProvider searchDataProvider;
        /// <summary>
        /// Assigned only by the two-argument Initialize overload, so subclasses that pass it on to
        /// filters need that overload to have run.
        /// </summary>
        [NotNull] protected ISynchronizationContext synchronizationContext;

        protected SearchViewStandart()
        {
            InitializeComponent();
        }

        #region Implementation of ISearchControl

        /// <summary>
        /// Unlike the other overload, this one leaves synchronizationContext unset and does not
        /// subscribe to Activated, so searchDataProvider_Activated is never raised after it.
        /// </summary>
        public void Initialize(string caption, SearchDataProvider anSearchDataProvider)
        {
            searchDataProvider = anSearchDataProvider;
            searchDataProvider.ParentDataProviderChanged += searchDataProvider_Initialized;
        }

        public virtual void Initialize(SearchDataProvider anSearchDataProvider, ISynchronizationContext anSynchronizationContext)
        {
            synchronizationContext = anSynchronizationContext;
            searchDataProvider = anSearchDataProvider;
            searchDataProvider.ParentDataProviderChanged += searchDataProvider_Initialized;
            anSearchDataProvider.Activated += searchDataProvider_Activated;
        }

        /// <summary>
        /// Clears the selection of each registered filter; subclasses call this base first and then
        /// apply their own focus or selection.
        /// </summary>
        public virtual void Activate()
        {
            foreach (IUIFilter filter in filters)
            {
                filter.DeSelect();
            }
        }

        #endregion

        /// <summary>
        /// Called from the ParentDataProviderChanged handler, so overrides can already use
        /// searchDataProvider and the context set in Initialize.
        /// </summary>
        protected virtual IUIFilter[] GetFilters()
        {
            return new IUIFilter[0];
        }

        /// <summary>
        /// Every filter is committed before any expression is read, so each GetDbExpression sees
        /// the values just entered.
        /// </summary>
        protected void RunSearch()
        {
            foreach (IUIFilter uiFilter in filters)
            {
                uiFilter.Commit();
            }
            // The button stays disabled only while Find runs synchronously on this thread.
            buttonSearch.Enabled = false;


            var dbExps = new List<DbExpression>();
            foreach (IUIFilter uiFilter in filters)
            {
                dbExps.Add(uiFilter.GetDbExpression());
            }

            // With three filters giving e1, e2 and e3, the query becomes And(e1, e2, e3); filters
            // that return DbExpression.True add no restriction.
            searchDataProvider.Find(DbExpression.LogicExpression(LogicOperator.And, dbExps.ToArray()));

            buttonSearch.Enabled = true;
        }

        /// <summary>
        /// The base returns null, so any caller must handle a missing expression.
        /// </summary>
        [CanBeNull]
        protected virtual DbExpression GetHavingDbExpression()
        {
            return null;
        }

        /// <summary>
        /// Empty hook, raised only when the two-argument Initialize subscribed it to the provider's
        /// Activated event.
        /// </summary>
        protected virtual void searchDataProvider_Activated(TelnoVik.LIT.ReportsSender.Data.IDCDataProvider dataProvider)
        {
        }

        #region Handlers

        /// <summary>
        /// Resets each filter to its default selection without running a search.
        /// </summary>
        private void CleanFilters()
        {
            foreach (var filter in filters)
                filter.SelectDefault();
        }

        private void searchDataProvider_Initialized()
        {
            filters.AddRange(GetFilters());
        }

        #endregion

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            RunSearch();
        }

        private void buttonClean_Click(object sender, EventArgs e)
        {
            CleanFilters();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonSearch = new System.Windows.Forms.Button();
            this.buttonClean = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonSearch
            // 
            this.buttonSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSearch.Location = new System.Drawing.Point(173, 295);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(85, 24);
            this.buttonSearch.TabIndex = 70;
            this.buttonSearch.Text = "Найти";
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // buttonClean
            // 
            this.buttonClean.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClean.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonClean.Location = new System.Drawing.Point(79, 295);
            this.buttonClean.Name = "buttonClean";
            this.buttonClean.Size = new System.Drawing.Size(85, 24);
            this.buttonClean.TabIndex = 60;
            this.buttonClean.Text = "Очистить";
            this.buttonClean.Click += new System.EventHandler(this.buttonClean_Click);
            // 
            // SearchViewStandart
            // 
            this.Controls.Add(this.buttonSearch);
            this.Controls.Add(this.buttonClean);
            this.Name = "SearchViewStandart";
            this.Size = new System.Drawing.Size(260, 322);
            this.ResumeLayout(false);

        }
    }

    public class ComboBoxArchiveOption : ComboBoxUserFriendly<ArchiveOption>
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public ComboBoxArchiveOption()
        {
        }
    }

    public class ArchiveOptionFilter : EnumFilter<ArchiveOption>
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="comboBox"></param>
        public ArchiveOptionFilter(ComboBoxArchiveOption comboBox)
            : base(comboBox, "Активные и архивные", DC.IsArchivedField)
        {
        }

        /// <summary>
        /// When the "any" item is chosen, the filter adds no condition; otherwise it takes the
        /// first selected value.
        /// </summary>
        public override DbExpression GetDbExpression()
        {
            if (IsAnySelected)
                return DbExpression.True;

            var archiveOptions = ComboBox.GetValuesForSelectedItem();
            if (archiveOptions != null && archiveOptions.Length != 0)
            {
                switch (archiveOptions.First())
                {
                    case ArchiveOption.Active:
                        // Active maps to IsArchived = false and Archive maps to IsArchived = true;
                        // any other value, or an empty or null selection, falls through to True.
                        return DbExpression.FieldExpression(Field, SqlOperator.EqualOperator, false);
                    case ArchiveOption.Archive:
                        return DbExpression.FieldExpression(Field, SqlOperator.EqualOperator, true);
                }
            }

            return DbExpression.True;
        }

        /// <summary>
        /// Builds two flat entries, each captioned with its enum description and mapped to a single
        /// ArchiveOption value.
        /// </summary>
        protected override Dictionary<String, HashSet<ArchiveOption>> CreateFilterDescriptors()
        {
            return
                Inset.RootDescriptor(
                    Inset.Descriptor(
                        ArchiveOption.Active.GetEnumDescription(),
                        ArchiveOption.Active),
                    Inset.Descriptor(
                        ArchiveOption.Archive.GetEnumDescription(),
                        ArchiveOption.Archive)).Build();
        }
    }
}
