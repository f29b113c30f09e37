/*
 * Builds the standard FSS report search panel with an archive-option combo, an organization
 * filter, a status combo and a reporting-period control. The constructor first creates the
 * controls in InitializeComponent and then wraps them in filter objects. GetFilters hands these
 * filters to the SearchViewStandart base. Activation focuses the organization filter, and when the
 * data provider activates its accounts are loaded there. Enter pressed in the organization filter
 * runs the search.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Authentication;
using TelnoVik.LIT.KELite.Core.Collections;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.FssReport
{
	public class FssReportSearchViewStandart : SearchViewStandart
	{
        /// <summary>
        /// Field initializers run before the constructor body, so the period filter receives these
        /// FssReportDocument BeginPeriod and EndPeriod DateTime fields already built.
        /// </summary>
        private readonly Field beginPeriodField = new Field(typeof(FssReportDocument), "BeginPeriod", typeof(DateTime));
        private readonly Field endPeriodField = new Field(typeof(FssReportDocument), "EndPeriod", typeof(DateTime));

        public FssReportSearchViewStandart()
        {
            // Must come first, because each filter wraps a control that exists only after
            // InitializeComponent.
            InitializeComponent();
            archiveOptionFilter = new ArchiveOptionFilter(archiveOptionComboBox);
            statusFilter = new FssDCStatusFilter(statusComboBox);
            periodFilter = new PeriodFilter(periodControl, this.beginPeriodField, this.endPeriodField);
        }

		public override void Activate()
		{
			base.Activate();
            organizationFilter.Select();
        }

		protected override IUIFilter[] GetFilters()
		{
            // Archive option, organization, status, then period; the base receives them in this
            // order.
            return new IUIFilter[] { archiveOptionFilter, organizationFilter, statusFilter, periodFilter };
		}

	    protected override void searchDataProvider_Activated(IDCDataProvider dataProvider)
		{
            // Reads accounts from the base's searchDataProvider field, not from the dataProvider
            // argument.
            organizationFilter.SetAccounts(searchDataProvider.GetAllAccounts());
		}

		private void control_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				// Only the organization filter has this handler attached in InitializeComponent.
				case Keys.Return:
					RunSearch();
					break;
			}
		}

        /// <summary>
        /// A closed, non-generic subclass of ComboBoxUserFriendly&lt;FssDCStatus&gt;, used as the
        /// type of statusComboBox.
        /// </summary>
        private class ComboBoxFssDCStatus : ComboBoxUserFriendly<FssDCStatus>
        {
        }

        #region Designer
        private Label organizationLabel;
        private readonly ArchiveOptionFilter archiveOptionFilter;
        private ComboBoxArchiveOption archiveOptionComboBox;
        private FssReportOrganizationFilter organizationFilter;
        private Label labelStatus;
        private ComboBoxFssDCStatus statusComboBox;
        private readonly FssDCStatusFilter statusFilter;
        private Label labelPeriod;
        private readonly PeriodFilter periodFilter;
        private FssPeriodControl periodControl;

        #endregion Designer

        #region Windows Form Designer generated code

		/// <summary>
		/// Each control is moved to child index 0 in turn, so the control set last, labelPeriod,
		/// ends up at the front of the z-order.
		/// </summary>
		private void InitializeComponent()
		{
			organizationLabel = new System.Windows.Forms.Label();
			archiveOptionComboBox = new ComboBoxArchiveOption();
			organizationFilter = new FssReportOrganizationFilter();
			labelStatus = new System.Windows.Forms.Label();
			statusComboBox = new ComboBoxFssDCStatus();
			labelPeriod = new System.Windows.Forms.Label();
			periodControl = new FssPeriodControl();
			SuspendLayout();
			// 
			// organizationLabel
			// 
			organizationLabel.Location = new System.Drawing.Point(3, 30);
			organizationLabel.Name = "organizationLabel";
			organizationLabel.Size = new System.Drawing.Size(89, 16);
			organizationLabel.TabIndex = 21;
			organizationLabel.Text = "Организация:";
			// 
			// archiveOptionComboBox
			// 
			archiveOptionComboBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right)));
			archiveOptionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			archiveOptionComboBox.Location = new System.Drawing.Point(104, 1);
			archiveOptionComboBox.MaxDropDownItems = 15;
			archiveOptionComboBox.Name = "archiveOptionComboBox";
			archiveOptionComboBox.Size = new System.Drawing.Size(153, 21);
			archiveOptionComboBox.TabIndex = 21;
			// 
			// organizationFilter
			// 
			organizationFilter.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right)));
			organizationFilter.Location = new System.Drawing.Point(104, 28);
			organizationFilter.Margin = new Padding(0);
			organizationFilter.Name = "organizationFilter";
			organizationFilter.Size = new System.Drawing.Size(153, 38);
			organizationFilter.TabIndex = 1;
			organizationFilter.KeyDown += control_KeyDown;
			// 
			// labelStatus
			// 
			labelStatus.Location = new System.Drawing.Point(3, 75);
			labelStatus.Name = "labelStatus";
			labelStatus.Size = new System.Drawing.Size(89, 16);
			labelStatus.TabIndex = 71;
			labelStatus.Text = "Статус:";
			// 
			// statusComboBox
			// 
			statusComboBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right)));
			statusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			statusComboBox.Location = new System.Drawing.Point(104, 72);
			statusComboBox.MaxDropDownItems = 15;
			statusComboBox.Name = "statusComboBox";
			statusComboBox.Size = new System.Drawing.Size(153, 21);
			statusComboBox.TabIndex = 72;
			// 
			// labelPeriod
			// 
			labelPeriod.AutoSize = true;
			labelPeriod.Location = new System.Drawing.Point(3, 103);
			labelPeriod.Margin = new Padding(3, 0, 0, 0);
			labelPeriod.Name = "labelPeriod";
			labelPeriod.Size = new System.Drawing.Size(98, 13);
			labelPeriod.TabIndex = 74;
			labelPeriod.Text = "Отчетный период:";
			// 
			// periodControl
			// 
			periodControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right)));
			periodControl.Location = new System.Drawing.Point(104, 99);
			periodControl.Name = "periodControl";
			periodControl.Size = new System.Drawing.Size(153, 23);
			periodControl.TabIndex = 73;
			// 
            // FssReportSearchViewStandart
			// 
			Controls.Add(labelPeriod);
			Controls.Add(periodControl);
			Controls.Add(statusComboBox);
			Controls.Add(labelStatus);
			Controls.Add(organizationFilter);
			Controls.Add(archiveOptionComboBox);
			Controls.Add(organizationLabel);
			Name = "FssReportSearchViewStandart";
			Controls.SetChildIndex(organizationLabel, 0);
			Controls.SetChildIndex(archiveOptionComboBox, 0);
			Controls.SetChildIndex(organizationFilter, 0);
			Controls.SetChildIndex(labelStatus, 0);
			Controls.SetChildIndex(statusComboBox, 0);
			Controls.SetChildIndex(periodControl, 0);
			Controls.SetChildIndex(labelPeriod, 0);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
