/*
 * Provides a labelled, sorted drop-down list of organization holders that mirrors an
 * OrganizationFilterDataProvider. Initialize creates the provider and subscribes to its events, so
 * rebuilds, additions, removals, updates, clears and activations reach the combo box. A user's
 * selection goes back to the provider through SelectOrganization. The control tracks the longest
 * item text, so the drop-down is widened to fit it each time the list opens. Initialize must run
 * before the user changes the selection, because the selection handler calls the provider it
 * creates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Views.OrganizationFilter
{
    public class OrganizationFilterView : UserControl
    {
        public OrganizationFilterView()
        {
            InitializeComponent();
        }

        public void Initialize([NotNull]LeftPanelControl leftPanelControl, [NotNull]IDCPresentationFactory presentationFactory, [NotNull]ISynchronizationContext uiContext)
        {
            filterDataProvider = new OrganizationFilterDataProvider(leftPanelControl, presentationFactory, uiContext);
            filterDataProvider.OrganizationHolderUpdated += filterDataProvider_OrganizationHolderUpdateEvent;
            filterDataProvider.OrganizationHoldersRebuilded += filterDataProvider_RebuildEvent;
            filterDataProvider.OrganizationHolderAdded += filterDataProvider_CreatedEvent;
            filterDataProvider.OrganizationHolderRemoved += filterDataProvider_RemovedEvent;
            filterDataProvider.OrganizationHolderActivated += filterDataProvider_Activated;
            filterDataProvider.Cleared += filterDataProvider_ClearEvent;
        }

        public OrganizationFilterDataProvider DataProvider { get { return filterDataProvider; } }

        /// <summary>
        /// Only items already in the list are refreshed. The tracked longest text can grow here but
        /// never shrinks, so shorter new text leaves the old width in place.
        /// </summary>
        private void filterDataProvider_OrganizationHolderUpdateEvent(OrganizationFilterDataProvider.OrganizationHolder organizationHolder)
        {
            int index = comboBox.Items.IndexOf(organizationHolder);
            if(index != -1)
            {
                UpdateMaxString(organizationHolder);
                comboBox.RefreshItem(index);
            }
        }

        private void filterDataProvider_RemovedEvent(OrganizationFilterDataProvider.OrganizationHolder organizationHolder)
        {
            comboBox.Items.Remove(organizationHolder);
            // Rescanning for the longest text is put off until the list next opens, instead of
            // being done on every removal.
            itemRemoved = true;
        }

        private void filterDataProvider_RebuildEvent(OrganizationFilterDataProvider.OrganizationHolder[] organizationHolders)
        {
            // The width and longest text are reset before the holders are re-added, so stale
            // entries do not keep the drop-down wide.
            maxString = string.Empty;
            comboBox.DropDownWidth = comboBox.Width;
            comboBox.Items.Clear();

            foreach(OrganizationFilterDataProvider.OrganizationHolder item in organizationHolders)
                AddItem(item);
        }

        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            OrganizationFilterDataProvider.OrganizationHolder selectedItem = (OrganizationFilterDataProvider.OrganizationHolder)comboBox.SelectedItem;
            filterDataProvider.SelectOrganization(selectedItem);
        }

        private void filterDataProvider_Activated(OrganizationFilterDataProvider.OrganizationHolder organizationHolder)
        {
            // Assigns only when the item differs, because changing the selection raises
            // SelectedIndexChanged, which sends the choice back to the provider.
            if(!Equals(comboBox.SelectedItem, organizationHolder))
                comboBox.SelectedItem = organizationHolder;
        }

        private void filterDataProvider_CreatedEvent(OrganizationFilterDataProvider.OrganizationHolder organizationHolder)
        {
            AddItem(organizationHolder);
        }

        private void filterDataProvider_ClearEvent()
        {
            comboBox.Items.Clear();
            maxString = string.Empty;
        }

        private void comboBox_DropDown(object sender, EventArgs e)
        {
            if(itemRemoved)
            {
                UpdateMaxStringFromList();
                itemRemoved = false;
            }

            UpdateWidth();
        }

        private void UpdateMaxStringFromList()
        {
            maxString = string.Empty;
            foreach(object value in comboBox.Items)
                UpdateMaxString(value);
        }

        private void AddItem(object item)
        {
            comboBox.Items.Add(item);
            UpdateMaxString(item);
        }

        /// <summary>
        /// Compares character counts, not drawn widths, so "iiii" wins over "WWW" even though it
        /// may render narrower.
        /// </summary>
        private void UpdateMaxString(object item)
        {
            if(item.ToString().Length > maxString.Length)
                maxString = item.ToString();
        }

        private void UpdateWidth()
        {
            // The drop-down is never narrower than the combo box. With a width of 134, a longest
            // text measuring 200 gives 200, and one measuring 90 gives 134.
            int width = CreateGraphics().MeasureString(maxString, Font).ToSize().Width;
            comboBox.DropDownWidth = Math.Max(comboBox.Width, width);
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer

        /// <summary>
        /// Sorted makes the item order follow the item text, not the provider's order, and
        /// DropDownList allows picking only existing items.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.label = new Label();
            this.comboBox = new ComboBoxExtended();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();

            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            this.tableLayoutPanel.Controls.Add(this.comboBox, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.label, 0, 0);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new Size(140, 40);
            this.tableLayoutPanel.TabIndex = 1;

            this.label.AutoSize = true;
            this.label.Location = new Point(3, 0);
            this.label.Name = "label";
            this.label.Size = new Size(133, 13);
            this.label.TabIndex = 1;
            this.label.Text = @"Показать документы за:";

            this.comboBox.Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox.DropDownWidth = 253;
            this.comboBox.Location = new Point(3, 16);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new Size(134, 21);
            this.comboBox.Sorted = true;
            this.comboBox.TabIndex = 0;
            this.comboBox.SelectedIndexChanged += comboBox_SelectedIndexChanged;
            this.comboBox.DropDown += comboBox_DropDown;

            this.Controls.Add(this.tableLayoutPanel);
            this.MinimumSize = new Size(140, 40);
            this.Name = "OrganizationFilterView";
            this.Size = new Size(140, 40);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set when an item is removed, because the longest text may have been that item and must
        /// be recomputed on the next drop-down.
        /// </summary>
        private bool itemRemoved;
        /// <summary>
        /// Longest item text seen so far, used only to size the drop-down width.
        /// </summary>
        private string maxString = string.Empty;
        private Container components;
        private ComboBoxExtended comboBox;
        private OrganizationFilterDataProvider filterDataProvider;
        private Label label;
        private TableLayoutPanel tableLayoutPanel;

        #endregion
    }
}
