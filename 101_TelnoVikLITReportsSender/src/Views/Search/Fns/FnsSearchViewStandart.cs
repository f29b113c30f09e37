/*
 * Builds the FNS report search panel from designer-placed combo boxes, an INN/KPP control and a
 * period control, and turns each into a filter that GetFilters hands to the base search view. The
 * archive, status and document-type wrappers are created once in the constructor. The other
 * filters, except the INN/KPP control itself, are rebuilt on every GetFilters call. Provider
 * activation loads the accounts, and Enter in the editable controls runs a search.
 */
using System.Windows.Forms;
using log4net;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Fns
{
	public class FnsSearchViewStandart : SearchViewStandart
	{
		private ComboBoxFnsDCStatus statusComboBox;
		private Label labelStatus;
		private ComboBoxReportDocumentType documentTypeComboBox;
		private Label labelDocumentType;
		private ComboBoxArchiveOption archiveOptionComboBox;
		private Label labelPeriod;
		private readonly ArchiveOptionFilter archiveOptionFilter;
		private readonly FnsReportDC534StatusFilter statusFilter;
		private readonly DocumentTypeFilter documentTypeFilter;
		private Label labelOrganization;
		private ComboBox comboBoxIdPol;
		private Label labelIdPol;
		private ComboBox comboBoxForm;
		private Label labelForm;
		private Label labelKnd;
		private ComboBox comboBoxKND;
		private FnsReportInnKppFilter innKppFilterControl;
		private PeriodControl periodControl;
		private System.ComponentModel.Container components;

		/// <summary>
		/// InitializeComponent must run first, because the filter wrappers take combo box instances
		/// that are null until the designer code creates them.
		/// </summary>
		public FnsSearchViewStandart()
		{
			InitializeComponent();
			archiveOptionFilter = new ArchiveOptionFilter(archiveOptionComboBox);
			statusFilter = new FnsReportDC534StatusFilter(statusComboBox);
			documentTypeFilter = new DocumentTypeFilter(documentTypeComboBox);
		}

		public override void Activate()
		{
			base.Activate();
			innKppFilterControl.Select();
		}

		#region Implementation of SearchViewBase

		/// <summary>
		/// Returns eight filters. The period filter reads the reporting period start and finish
		/// fields, and the combo labelled "Код КО" matches both the report idPol field and the
		/// inspection code field.
		/// </summary>
		protected override IUIFilter[] GetFilters()
		{
			var result = new System.Collections.Generic.List<IUIFilter>();

			result.Add(archiveOptionFilter);
			result.Add(statusFilter);
			result.Add(new PeriodFilter(periodControl, startField, finishField));
			result.Add(new TextFilterProviderValues(searchDataProvider, synchronizationContext, comboBoxIdPol, "любая", LikeCase.Normal, LikeMode.Normal, 
				 KELite.Core.Data.MNSReport.Report.idPolField, KELite.Core.Data.Subjects.Inspection.InspectionCodeField));
			result.Add(new FnsFormNameTextFilter(comboBoxForm, true, KELite.Core.Data.FormKndMapping.Instance.Forms));
			result.Add(innKppFilterControl);
			result.Add(new TextFilterProviderValues(searchDataProvider, synchronizationContext, comboBoxKND, "любой",
				LikeCase.Normal, LikeMode.Normal, KELite.Core.Data.MNSReport.Report.kndField));
			result.Add(documentTypeFilter);

			return result.ToArray();
		}

		/// <summary>
		/// Reads the accounts from searchDataProvider rather than from the passed provider, so the
		/// INN/KPP choices are refreshed on each activation.
		/// </summary>
		protected override void searchDataProvider_Activated(IDCDataProvider dataProvider)
		{
			innKppFilterControl.SetAccounts(searchDataProvider.GetAllAccounts());
		}

		#endregion //of implementation of SearchViewBase

		#region ComboBoxFnsDCStatus
		private class ComboBoxFnsDCStatus : ComboBoxUserFriendly<KELite.Core.Data.DocumentCirculations.Fns534.Fns534ReportDCStatus>
		{
		}
		#endregion // of ComboBoxFnsDCStatus

		#region FnsReportInnKppFilter

		private class FnsReportInnKppFilter : OrganizationInnKppFilter
		{
			public FnsReportInnKppFilter()
				: base(
					KELite.Core.Data.MNSReport.Report.innField,
					KELite.Core.Data.MNSReport.Report.kppField)
			{
			}
		}

		#endregion FnsReportInnKppFilter

		/// <summary>
		/// Only the period, INN/KPP, form, KND and "Код КО" controls are wired here; Enter in the
		/// drop-down-list combos does not search.
		/// </summary>
		private void control_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
				RunSearch();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Each SetChildIndex(…, 0) moves that control to the front of the z-order, so labelPeriod,
		/// set last, ends up topmost; TabIndex 0 to 7 follows the inputs from top to bottom.
		/// </summary>
		private void InitializeComponent()
		{
			periodControl = new PeriodControl();
			comboBoxKND = new ComboBox();
			labelKnd = new Label();
			comboBoxForm = new ComboBox();
			labelForm = new Label();
			labelOrganization = new Label();
			comboBoxIdPol = new ComboBox();
			labelIdPol = new Label();
			statusComboBox = new ComboBoxFnsDCStatus();
			labelStatus = new Label();
			documentTypeComboBox = new ComboBoxReportDocumentType();
			archiveOptionComboBox = new ComboBoxArchiveOption();
			labelDocumentType = new Label();
			innKppFilterControl = new FnsReportInnKppFilter();
			labelPeriod = new Label();
			SuspendLayout();
			// 
			// periodControl
			// 
			periodControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			periodControl.Location = new System.Drawing.Point(104, 153);
			periodControl.Name = "periodControl";
			periodControl.Size = new System.Drawing.Size(153, 46);
			periodControl.TabIndex = 5;
			periodControl.KeyDown += control_KeyDown;
			// 
			// comboBoxKND
			// 
			comboBoxKND.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			comboBoxKND.Location = new System.Drawing.Point(104, 126);
			comboBoxKND.Name = "comboBoxKND";
			comboBoxKND.Size = new System.Drawing.Size(153, 21);
			comboBoxKND.TabIndex = 4;
			comboBoxKND.KeyDown += control_KeyDown;
			// 
			// labelKnd
			// 
			labelKnd.Location = new System.Drawing.Point(3, 129);
			labelKnd.Name = "labelKnd";
			labelKnd.Size = new System.Drawing.Size(89, 16);
			labelKnd.TabIndex = 27;
			labelKnd.Text = "КНД:";
			// 
			// comboBoxForm
			// 
			comboBoxForm.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			comboBoxForm.Location = new System.Drawing.Point(104, 99);
			comboBoxForm.Name = "comboBoxForm";
			comboBoxForm.Size = new System.Drawing.Size(153, 21);
			comboBoxForm.TabIndex = 3;
			comboBoxForm.KeyDown += control_KeyDown;
			// 
			// labelForm
			// 
			labelForm.Location = new System.Drawing.Point(3, 102);
			labelForm.Name = "labelForm";
			labelForm.Size = new System.Drawing.Size(89, 16);
			labelForm.TabIndex = 25;
			labelForm.Text = "Форма:";
			// 
			// labelOrganization
			// 
			labelOrganization.Location = new System.Drawing.Point(3, 30);
			labelOrganization.Name = "labelOrganization";
			labelOrganization.Size = new System.Drawing.Size(89, 16);
			labelOrganization.TabIndex = 21;
			labelOrganization.Text = "Организация:";
			// 
			// comboBoxIdPol
			// 
			comboBoxIdPol.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			comboBoxIdPol.Location = new System.Drawing.Point(104, 205);
			comboBoxIdPol.Name = "comboBoxIdPol";
			comboBoxIdPol.Size = new System.Drawing.Size(153, 21);
			comboBoxIdPol.TabIndex = 6;
			comboBoxIdPol.KeyDown += control_KeyDown;
			// 
			// labelIdPol
			// 
			labelIdPol.Location = new System.Drawing.Point(3, 208);
			labelIdPol.Name = "labelIdPol";
			labelIdPol.Size = new System.Drawing.Size(89, 16);
			labelIdPol.TabIndex = 19;
			labelIdPol.Text = "Код КО:";
			// 
			// statusComboBox
			// 
			statusComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			statusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			statusComboBox.Location = new System.Drawing.Point(104, 72);
			statusComboBox.MaxDropDownItems = 15;
			statusComboBox.Name = "statusComboBox";
			statusComboBox.Size = new System.Drawing.Size(153, 21);
			statusComboBox.TabIndex = 2;
			// 
			// labelStatus
			// 
			labelStatus.Location = new System.Drawing.Point(3, 75);
			labelStatus.Name = "labelStatus";
			labelStatus.Size = new System.Drawing.Size(89, 16);
			labelStatus.TabIndex = 38;
			labelStatus.Text = "Статус:";
			// 
			// documentTypeComboBox
			// 
			documentTypeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			documentTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			documentTypeComboBox.Location = new System.Drawing.Point(104, 232);
			documentTypeComboBox.MaxDropDownItems = 15;
			documentTypeComboBox.Name = "documentTypeComboBox";
			documentTypeComboBox.Size = new System.Drawing.Size(153, 21);
			documentTypeComboBox.TabIndex = 7;
			// 
			// archiveOptionComboBox
			// 
			archiveOptionComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			archiveOptionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			archiveOptionComboBox.Location = new System.Drawing.Point(104, 1);
			archiveOptionComboBox.MaxDropDownItems = 15;
			archiveOptionComboBox.Name = "archiveOptionComboBox";
			archiveOptionComboBox.Size = new System.Drawing.Size(153, 21);
			archiveOptionComboBox.TabIndex = 0;
			// 
			// labelDocumentType
			// 
			labelDocumentType.Location = new System.Drawing.Point(3, 235);
			labelDocumentType.Name = "labelDocumentType";
			labelDocumentType.Size = new System.Drawing.Size(89, 18);
			labelDocumentType.TabIndex = 40;
			labelDocumentType.Text = "Вид документа:";
			// 
			// innKppFilterControl
			// 
			innKppFilterControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			innKppFilterControl.Location = new System.Drawing.Point(104, 28);
			innKppFilterControl.Margin = new Padding(0);
			innKppFilterControl.Name = "innKppFilterControl";
			innKppFilterControl.Size = new System.Drawing.Size(153, 38);
			innKppFilterControl.TabIndex = 1;
			innKppFilterControl.KeyDown += control_KeyDown;
			// 
			// labelPeriod
			// 
			labelPeriod.AutoSize = true;
			labelPeriod.Location = new System.Drawing.Point(3, 157);
			labelPeriod.Margin = new Padding(3, 0, 0, 0);
			labelPeriod.Name = "labelPeriod";
			labelPeriod.Size = new System.Drawing.Size(98, 13);
			labelPeriod.TabIndex = 71;
			labelPeriod.Text = "Отчетный период:";
			// 
			// FnsSearchViewStandart
			// 
			Controls.Add(labelPeriod);
			Controls.Add(archiveOptionComboBox);
			Controls.Add(labelDocumentType);
			Controls.Add(documentTypeComboBox);
			Controls.Add(labelStatus);
			Controls.Add(statusComboBox);
			Controls.Add(periodControl);
			Controls.Add(innKppFilterControl);
			Controls.Add(comboBoxKND);
			Controls.Add(labelKnd);
			Controls.Add(comboBoxForm);
			Controls.Add(labelForm);
			Controls.Add(labelOrganization);
			Controls.Add(comboBoxIdPol);
			Controls.Add(labelIdPol);
			Name = "FnsSearchViewStandart";
			Controls.SetChildIndex(labelIdPol, 0);
			Controls.SetChildIndex(comboBoxIdPol, 0);
			Controls.SetChildIndex(labelOrganization, 0);
			Controls.SetChildIndex(labelForm, 0);
			Controls.SetChildIndex(comboBoxForm, 0);
			Controls.SetChildIndex(labelKnd, 0);
			Controls.SetChildIndex(comboBoxKND, 0);
			Controls.SetChildIndex(innKppFilterControl, 0);
			Controls.SetChildIndex(periodControl, 0);
			Controls.SetChildIndex(statusComboBox, 0);
			Controls.SetChildIndex(labelStatus, 0);
			Controls.SetChildIndex(documentTypeComboBox, 0);
			Controls.SetChildIndex(labelDocumentType, 0);
			Controls.SetChildIndex(archiveOptionComboBox, 0);
			Controls.SetChildIndex(labelPeriod, 0);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		#region New stuff

		/// <summary>
		/// Static, so both are set before any instance exists and are shared by every PeriodFilter
		/// that GetFilters creates.
		/// </summary>
		private static readonly Field startField = KELite.Core.Data.MNSReport.Report.periodOtchStartField;
		private static readonly Field finishField = KELite.Core.Data.MNSReport.Report.periodOtchFinishField;

		#endregion //of new stuff
	}
}
