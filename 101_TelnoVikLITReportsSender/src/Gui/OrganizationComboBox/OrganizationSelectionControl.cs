/*
 * Wraps an organization combo box with a row of two labels beneath it that show the selected
 * organization's INN-KPP and PFR registration numbers, each gated by an OrganizationInfoMode flag.
 * Combo box events drive the labels: selection and text changes refresh them, and whenever a
 * label's text changes, the lower table row collapses to zero height if both labels are empty.
 * Selection changes, and validation with nothing selected, are re-raised through
 * SelectedIndexChanged. An empty search result replaces the INN-KPP text with a red message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox
{
    public class OrganizationSelectionControl : UserControl
    {
        public OrganizationSelectionControl()
        {
            // InitializeComponent leaves placeholder label texts. UpdateLabels replaces them,
            // which through the labels' TextChanged handlers collapses the empty info row.
            this.InitializeComponent();
            this.UpdateLabels();
        }

        #region Properties

        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check.
        /// </summary>
        public event Action SelectedIndexChanged = () => { };

        public void SetOrganizationsList([CanBeNull] IEnumerable<IOrganization> organizationsList, bool keepSelectedOrg)
        {
            this.comboBox.SetOrganizationsList(organizationsList, keepSelectedOrg);
        }

        private bool showRegNumbers = true;
        /// <summary>
        /// The text is set before the colour because innKppLabel's TextChanged handler resets the
        /// fore colour; the reverse order would lose the colour whenever the text changes.
        /// </summary>
        public void SetLabel(string label, Color foreColor)
        {
            this.innKppLabel.Text = label;
            this.innKppLabel.ForeColor = foreColor;
        }

        public void SetEmptySearchResult()
        {
            this.innKppLabel.Text = "Организации нет в списке.";
            this.innKppLabel.ForeColor = Color.Red;
        }

        public void SelectOrganization(IOrganization organization)
        {
            this.comboBox.SelectOrganizationHolder(organization);
        }

        /// <summary>
        /// Only read by UpdateLabels, so a change shows on the next selection or text change.
        /// </summary>
        public bool ShowRegNumbers
        {
            get { return this.showRegNumbers; }
            set { this.showRegNumbers = value; }
        }

        public OrganizationComboBoxPaintMode PaintMode
        {
            get { return this.comboBox.PaintMode; }
            set { this.comboBox.PaintMode = value; }
        }

        public OrganizationSearchMode OrganizationSearchMode
        {
            get { return this.comboBox.SearchMode; }
            set { this.comboBox.SearchMode = value; }
        }

        public OrganizationInfoMode OrganizationInfoMode { get; set; }

        private const string cueMessage = "Введите название организации, ИНН-КПП или рег. номер ПФР";
        public bool NeedCue
        {
            get { return !string.IsNullOrEmpty(this.comboBox.Cue); }
            // Setting false clears the cue. The designer sets the cue, so this starts out true.
            set { this.comboBox.Cue = value ? cueMessage : string.Empty; }
        }

        /// <summary>
        /// Hidden keeps the designer from writing this runtime-only value into generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OrganizationHolder SelectedOrganizationHolder
        {
            get { return this.comboBox.SelectedOrganizationHolder; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IOrganization SelectedOrganization
        {
            get
            {
                var organizationHolder = this.comboBox.SelectedOrganizationHolder;
                return organizationHolder == null ? null : organizationHolder.Organization;
            }
        }

        public ComboBox ComboBox
        {
            get { return this.comboBox; }
        }

        #endregion

        #region Event handlers

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateLabels();
            this.SelectedIndexChanged();
        }

        private void comboBox_TextChanged(object sender, EventArgs e)
        {
            this.UpdateLabels();
        }

        private void UpdateLabels()
        {
            var innKpp = string.Empty;
            var regNumbers = string.Empty;
            var organizationHolder = this.comboBox.SelectedOrganizationHolder;
            if (organizationHolder != null)
            {
                // Each label gets text only when its flag is set in OrganizationInfoMode; with no
                // selection both are cleared.
                innKpp = this.OrganizationInfoMode.HasFlag(OrganizationInfoMode.InnKpp) ? organizationHolder.InnKpp : string.Empty;
                if (this.OrganizationInfoMode.HasFlag(OrganizationInfoMode.PfrRegNumber))
                    regNumbers = organizationHolder.PfrRegNumbersToString;
            }
            this.regNumberLabel.Text = regNumbers;
            this.regNumberLabel.Visible = this.showRegNumbers;

            this.innKppLabel.Text = innKpp;
        }

        private void SetLabelsVisibility()
        {
            // Row 1 holds both labels, and it is kept at auto size while either label has text.
            this.tableLayoutPanel1.RowStyles[1] = string.IsNullOrEmpty(this.innKppLabel.Text) &&
                                                  string.IsNullOrEmpty(this.regNumberLabel.Text)
                                                      ? new RowStyle(SizeType.Absolute, 0)
                                                      : new RowStyle(SizeType.AutoSize);
        }

        private void comboBox_Validating(object sender, CancelEventArgs e)
        {
            // Leaving the combo with no organization selected still raises SelectedIndexChanged,
            // so listeners see the empty selection.
            if (this.comboBox.SelectedOrganizationHolder == null)
            {
                this.SelectedIndexChanged();
            }
        }

        private void innKppLabel_TextChanged(object sender, EventArgs e)
        {
            this.innKppLabel.ResetForeColor();
            this.SetLabelsVisibility();
        }

        private void regNumberLabel_TextChanged(object sender, EventArgs e)
        {
            this.SetLabelsVisibility();
        }

        private void comboBox_EmptySearchResult(object sender, EventArgs e)
        {
            this.SetEmptySearchResult();
        }

        #endregion

        #region WinForm Designer specific methods

        /// <summary>
        /// Layout is suspended while the controls are configured and resumed at the end, so the
        /// tables are laid out once.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.innKppLabel = new Label();
            this.regNumberLabel = new Label();
            this.comboBox = new OrganizationComboBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.comboBox, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(492, 34);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.innKppLabel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.regNumberLabel, 1, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 21);
            this.tableLayoutPanel2.Margin = new Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.Size = new Size(492, 13);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // innKppLabel
            // 
            this.innKppLabel.AutoSize = true;
            this.innKppLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.innKppLabel.Location = new Point(0, 0);
            this.innKppLabel.Margin = new Padding(0);
            this.innKppLabel.Name = "innKppLabel";
            this.innKppLabel.Size = new Size(35, 13);
            this.innKppLabel.TabIndex = 0;
            this.innKppLabel.Text = "label1";
            this.innKppLabel.TextChanged += new EventHandler(this.innKppLabel_TextChanged);
            // 
            // regNumberLabel
            // 
            this.regNumberLabel.AutoSize = true;
            this.regNumberLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.regNumberLabel.Location = new Point(35, 0);
            this.regNumberLabel.Margin = new Padding(0);
            this.regNumberLabel.Name = "regNumberLabel";
            this.regNumberLabel.Size = new Size(35, 13);
            this.regNumberLabel.TabIndex = 1;
            this.regNumberLabel.Text = "label2";
            this.regNumberLabel.TextChanged += new EventHandler(this.regNumberLabel_TextChanged);
            // 
            // comboBox
            // 
            this.comboBox.Cue = cueMessage;
            this.comboBox.Dock = DockStyle.Fill;
            this.comboBox.DrawMode = DrawMode.OwnerDrawVariable;
            this.comboBox.DropDownHeight = 274;
            this.comboBox.FormattingEnabled = true;
            this.comboBox.IntegralHeight = false;
            this.comboBox.Location = new Point(0, 0);
            this.comboBox.Margin = new Padding(0);
            this.comboBox.Name = "comboBox";
            this.comboBox.PaintMode = OrganizationComboBoxPaintMode.TwoLine;
            this.comboBox.Size = new Size(492, 21);
            this.comboBox.Sorted = true;
            this.comboBox.TabIndex = 1;
            this.comboBox.Validating += new CancelEventHandler(this.comboBox_Validating);
            this.comboBox.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            this.comboBox.EmptySearchResult += new EventHandler(this.comboBox_EmptySearchResult);
            this.comboBox.TextChanged += new EventHandler(this.comboBox_TextChanged);
            // 
            // OrganizationSelectionControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "OrganizationSelectionControl";
            this.Size = new Size(492, 34);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Fields

        #region WinForm Designer specific fields

        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private OrganizationComboBox comboBox;
        private Label innKppLabel;
        private Label regNumberLabel;

        #endregion

        #endregion
    }
}
