/*
 * A WinForms filter control that wraps an organization picker and turns its state into a
 * DbExpression. An empty box with no selection means "any" and yields DbExpression.AnyExpression.
 * Text that matches no organization yields DbExpression.False. A chosen organization is passed
 * with the operator to the generator supplied by a subclass. SetAccounts must fill the picker's
 * list before anything can be chosen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools.InformationAttributes;
using TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    public class OrganizationFilter : UserControl, IUIFilter
    {
        [OnlyForDesigner]
        public OrganizationFilter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only derived classes supply the display and search modes, the invitation text and the
        /// expression generator. The public constructor just lays out the control.
        /// </summary>
        protected OrganizationFilter(OrganizationInfoMode organizationInfoMode, OrganizationSearchMode organizationSearchMode, string inviteMessage, [NotNull] Func<SqlOperator, IOrganization, DbExpression> expressionGenerator)
        {
            InitializeComponent();
            orgSelectionControl.OrganizationInfoMode = organizationInfoMode;
            orgSelectionControl.OrganizationSearchMode = organizationSearchMode;
            orgSelectionControl.ComboBox.DropDownWidth = 400;
            orgSelectionControl.ComboBox.MaxDropDownItems = 7;
            orgSelectionControl.ComboBox.Refresh();

            // Clearing the text brings back the invitation label.
            orgSelectionControl.ComboBox.TextChanged += (sender, args) =>
                {
                    if(string.IsNullOrEmpty(orgSelectionControl.ComboBox.Text))
                        orgSelectionControl.SetLabel(inviteMessage, Color.Black);
                };
            // Typed text that did not resolve to an organization is flagged as an empty search
            // result when focus leaves the box.
            orgSelectionControl.ComboBox.LostFocus += (sender, args) =>
                {
                    if(orgSelectionControl.SelectedOrganization == null && !string.IsNullOrEmpty(orgSelectionControl.ComboBox.Text))
                        orgSelectionControl.SetEmptySearchResult();
                };
            orgSelectionControl.SetLabel(inviteMessage, Color.Black);
            this.expressionGenerator = expressionGenerator;
        }

        public DbExpression GetDbExpression()
        {
            return GetDbExpression(SqlOperator.And);
        }

        /// <summary>
        /// This hides Control.Select rather than overriding it, so a call through a Control
        /// reference skips the text highlighting. Highlighting all the text lets typing replace it.
        /// </summary>
        public new void Select()
        {
            base.Select();
            orgSelectionControl.ComboBox.Select(0, orgSelectionControl.ComboBox.Text.Length);
        }

        public void DeSelect()
        {
            orgSelectionControl.ComboBox.Select(0, 0);
        }

        /// <summary>
        /// Clearing both the item and the text makes IsAnySelected true.
        /// </summary>
        public void SelectDefault()
        {
            orgSelectionControl.ComboBox.SelectedItem = null;
            orgSelectionControl.ComboBox.Text = string.Empty;
            Select();
        }

        public void Commit()
        {
        }

        /// <summary>
        /// Handlers attach to the inner combo box, so they fire on keys typed into the picker.
        /// </summary>
        public event KeyPressEventHandler KeyPress
        {
            add { orgSelectionControl.ComboBox.KeyPress += value; }
            remove { orgSelectionControl.ComboBox.KeyPress -= value; }
        }

        /// <summary>
        /// The "any" check comes first. An empty box therefore never reaches the null-selection
        /// branch that returns False.
        /// </summary>
        public DbExpression GetDbExpression(SqlOperator sqlOperator)
        {
            if(IsAnySelected)
                return DbExpression.AnyExpression(sqlOperator);
            if(orgSelectionControl.SelectedOrganization == null)
                return DbExpression.False;
            return expressionGenerator(sqlOperator, orgSelectionControl.SelectedOrganization);
        }

        public void SetAccounts(IEnumerable<IAccount> allAccounts)
        {
            // Organizations from every account are merged into one sequence for the picker.
            var organizations = allAccounts.SelectMany(account => account.FnsOrganizations.GetAll());
            orgSelectionControl.SetOrganizationsList(organizations, true);
        }

        public override string Text
        {
            // When nothing is chosen, a fixed literal is shown instead of the empty box text.
            get { return IsAnySelected ? "любая" : orgSelectionControl.ComboBox.Text; }
        }

        public bool IsAnySelected
        {
            get { return orgSelectionControl.SelectedOrganization == null && string.IsNullOrEmpty(orgSelectionControl.ComboBox.Text); }
        }

        private void InitializeComponent()
        {
            this.orgSelectionControl = new OrganizationSelectionControl();
            this.SuspendLayout();
            // 
            // orgSelectionControl
            // 
            this.orgSelectionControl.AutoSize = true;
            this.orgSelectionControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.orgSelectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.orgSelectionControl.Location = new System.Drawing.Point(0, 0);
            this.orgSelectionControl.Name = "orgSelectionControl";
            this.orgSelectionControl.NeedCue = false;
            this.orgSelectionControl.OrganizationInfoMode = OrganizationInfoMode.InnKpp;
            this.orgSelectionControl.PaintMode = OrganizationComboBoxPaintMode.AutoLines;
            this.orgSelectionControl.Size = new System.Drawing.Size(240, 36);
            this.orgSelectionControl.TabIndex = 0;
            // 
            // OrganizationFilter
            // 
            this.Controls.Add(this.orgSelectionControl);
            this.Margin = new Padding(0);
            this.Name = "OrganizationFilter";
            this.Size = new System.Drawing.Size(240, 36);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        [NotNull]
        private readonly Func<SqlOperator, IOrganization, DbExpression> expressionGenerator;
        private OrganizationSelectionControl orgSelectionControl;
    }
}
