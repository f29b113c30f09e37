/*
 * A search panel for statistical report documents, built on the standard search view. It wires
 * archive state, organization, status, reporting period, form name, a code field and send date
 * into filters that GetFilters returns once the data provider is ready. The archive and status
 * filters wrap combo boxes, so they are created after InitializeComponent. When the provider is
 * activated, the organization filter is loaded with the provider's accounts, and pressing Enter in
 * the period, form or code controls runs the search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.ReportsSender.Gui;
using OrganizationComboBox = TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.StatReport
{
    public class StatReportSearchViewStandart : SearchViewStandart
    {
        /// <summary>
        /// These two wrap the combo boxes created in InitializeComponent, so the constructor builds
        /// them only after it.
        /// </summary>
        private readonly ArchiveOptionFilter archiveOptionFilter;
        private readonly StatReportDCStatusFilter statusFilter;
        private Label labelOrganization;
        private ComboBox comboBoxForm;
        private Label labelForm;
        private PeriodControl periodControl;
        private Container components;
        /// <summary>
        /// Created in InitializeComponent as a control on the form and used directly as an
        /// IUIFilter in GetFilters.
        /// </summary>
        private StatReportOrganizationFilter regNumberFilter;
        private ComboBox comboBoxTogs;
        private ComboBoxStatReportDCStatus statusComboBox;
        private PeriodStandartControlWithAny sendTimePeriodStandartControlWithAny;
        private Label labelStatus;
        private Label labelTogs;
        private ComboBoxArchiveOption archiveOptionComboBox;
        private Label labelPeriod;

        public StatReportSearchViewStandart()
        {
            InitializeComponent();
            archiveOptionFilter = new ArchiveOptionFilter(archiveOptionComboBox);
            statusFilter = new StatReportDCStatusFilter(statusComboBox);
        }

        /// <summary>
        /// Runs after the base has deselected all filters, so the organization filter's selection
        /// is applied last.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            regNumberFilter.Select();
        }

        /// <summary>
        /// Each call builds new period, text and send-time filter objects but reuses the three
        /// field-held filters; list order sets the order of operands in the AND built by RunSearch.
        /// </summary>
        protected override IUIFilter[] GetFilters()
        {
            var list = new List<IUIFilter> {archiveOptionFilter, regNumberFilter, statusFilter};
            list.Add(new PeriodFilter(periodControl, StatReportDocument.beginPeriodField, StatReportDocument.endPeriodField));
            // The form-name filter uses LikeMode.Simple, while the code filter below uses
            // LikeMode.Normal; both show "любая" for no restriction and take provider values
            // through the synchronization context.
            list.Add(new TextFilterProviderValues(searchDataProvider,
                                                  synchronizationContext,
                                                  comboBoxForm,
                                                  "любая",
                                                  LikeCase.Normal,
                                                  LikeMode.Simple,
                                                  new[] { StatReportDocument.formNameField }));
            list.Add(new TextFilterProviderValues(searchDataProvider,
                                                  synchronizationContext,
                                                  comboBoxTogs,
                                                  "любая",
                                                  LikeCase.Normal,
                                                  LikeMode.Normal,
                                                  new[] { StatInspection.TogsCodeField }));
            list.Add(new SendTimeStandartFilter(sendTimePeriodStandartControlWithAny));
            return list.ToArray();
        }

        /// <summary>
        /// Refreshes the organization choices from the provider's accounts each time the provider
        /// raises Activated.
        /// </summary>
        protected override void searchDataProvider_Activated(TelnoVik.LIT.ReportsSender.Data.IDCDataProvider dataProvider)
        {
            regNumberFilter.SetAccounts(searchDataProvider.GetAllAccounts());
        }

        /// <summary>
        /// Wired only to periodControl, comboBoxForm and comboBoxTogs, so Enter in the other
        /// controls does not start a search.
        /// </summary>
        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) RunSearch();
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
            this.periodControl = new TelnoVik.LIT.ReportsSender.Gui.PeriodControl();
            this.comboBoxForm = new System.Windows.Forms.ComboBox();
            this.labelForm = new System.Windows.Forms.Label();
            this.labelOrganization = new System.Windows.Forms.Label();
            this.statusComboBox = new TelnoVik.LIT.ReportsSender.Views.Search.StatReport.ComboBoxStatReportDCStatus();
            this.labelStatus = new System.Windows.Forms.Label();
            this.archiveOptionComboBox = new TelnoVik.LIT.ReportsSender.Views.Search.Standart.ComboBoxArchiveOption();
            this.labelPeriod = new System.Windows.Forms.Label();
            this.regNumberFilter = new TelnoVik.LIT.ReportsSender.Views.Search.StatReport.StatReportOrganizationFilter();
            this.comboBoxTogs = new System.Windows.Forms.ComboBox();
            this.sendTimePeriodStandartControlWithAny = new TelnoVik.LIT.ReportsSender.Gui.PeriodStandartControlWithAny();
            this.labelTogs = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // periodControl
            // 
            this.periodControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.periodControl.Location = new System.Drawing.Point(104, 153);
            this.periodControl.Name = "periodControl";
            this.periodControl.Size = new System.Drawing.Size(153, 46);
            this.periodControl.TabIndex = 5;
            this.periodControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // comboBoxForm
            // 
            this.comboBoxForm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxForm.Location = new System.Drawing.Point(104, 99);
            this.comboBoxForm.Name = "comboBoxForm";
            this.comboBoxForm.Size = new System.Drawing.Size(153, 21);
            this.comboBoxForm.TabIndex = 3;
            this.comboBoxForm.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // labelForm
            // 
            this.labelForm.Location = new System.Drawing.Point(3, 102);
            this.labelForm.Name = "labelForm";
            this.labelForm.Size = new System.Drawing.Size(89, 16);
            this.labelForm.TabIndex = 25;
            this.labelForm.Text = "Форма:";
            // 
            // labelOrganization
            // 
            this.labelOrganization.Location = new System.Drawing.Point(3, 30);
            this.labelOrganization.Name = "labelOrganization";
            this.labelOrganization.Size = new System.Drawing.Size(89, 16);
            this.labelOrganization.TabIndex = 21;
            this.labelOrganization.Text = "Организация:";
            // 
            // statusComboBox
            // 
            this.statusComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.statusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.statusComboBox.Location = new System.Drawing.Point(104, 72);
            this.statusComboBox.MaxDropDownItems = 15;
            this.statusComboBox.Name = "statusComboBox";
            this.statusComboBox.Size = new System.Drawing.Size(153, 21);
            this.statusComboBox.TabIndex = 2;
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new System.Drawing.Point(3, 75);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(89, 16);
            this.labelStatus.TabIndex = 38;
            this.labelStatus.Text = "Статус:";
            // 
            // archiveOptionComboBox
            // 
            this.archiveOptionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.archiveOptionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.archiveOptionComboBox.Location = new System.Drawing.Point(104, 1);
            this.archiveOptionComboBox.MaxDropDownItems = 15;
            this.archiveOptionComboBox.Name = "archiveOptionComboBox";
            this.archiveOptionComboBox.Size = new System.Drawing.Size(153, 21);
            this.archiveOptionComboBox.TabIndex = 0;
            // 
            // labelPeriod
            // 
            this.labelPeriod.AutoSize = true;
            this.labelPeriod.Location = new System.Drawing.Point(3, 157);
            this.labelPeriod.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelPeriod.Name = "labelPeriod";
            this.labelPeriod.Size = new System.Drawing.Size(98, 13);
            this.labelPeriod.TabIndex = 71;
            this.labelPeriod.Text = "Отчетный период:";
            // 
            // regNumberFilter
            // 
            this.regNumberFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.regNumberFilter.Location = new System.Drawing.Point(104, 28);
            this.regNumberFilter.Margin = new System.Windows.Forms.Padding(0);
            this.regNumberFilter.Name = "regNumberFilter";
            this.regNumberFilter.Size = new System.Drawing.Size(153, 38);
            this.regNumberFilter.TabIndex = 72;
            // 
            // comboBoxTogs
            // 
            this.comboBoxTogs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxTogs.Location = new System.Drawing.Point(104, 126);
            this.comboBoxTogs.Name = "comboBoxTogs";
            this.comboBoxTogs.Size = new System.Drawing.Size(153, 21);
            this.comboBoxTogs.TabIndex = 3;
            this.comboBoxTogs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // sendTimePeriodStandartControlWithAny
            // 
            this.sendTimePeriodStandartControlWithAny.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sendTimePeriodStandartControlWithAny.AnyCaption = "Любая";
            this.sendTimePeriodStandartControlWithAny.AutoSize = true;
            this.sendTimePeriodStandartControlWithAny.Caption = "Дата отправки:";
            this.sendTimePeriodStandartControlWithAny.Location = new System.Drawing.Point(6, 206);
            this.sendTimePeriodStandartControlWithAny.Name = "sendTimePeriodStandartControlWithAny";
            this.sendTimePeriodStandartControlWithAny.Size = new System.Drawing.Size(251, 46);
            this.sendTimePeriodStandartControlWithAny.TabIndex = 73;
            // 
            // labelTogs
            // 
            this.labelTogs.Location = new System.Drawing.Point(3, 129);
            this.labelTogs.Name = "labelTogs";
            this.labelTogs.Size = new System.Drawing.Size(89, 16);
            this.labelTogs.TabIndex = 25;
            this.labelTogs.Text = "Код КО:";
            // 
            // StatReportSearchViewStandart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sendTimePeriodStandartControlWithAny);
            this.Controls.Add(this.regNumberFilter);
            this.Controls.Add(this.labelPeriod);
            this.Controls.Add(this.archiveOptionComboBox);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.statusComboBox);
            this.Controls.Add(this.periodControl);
            this.Controls.Add(this.comboBoxTogs);
            this.Controls.Add(this.comboBoxForm);
            this.Controls.Add(this.labelTogs);
            this.Controls.Add(this.labelForm);
            this.Controls.Add(this.labelOrganization);
            this.Name = "StatReportSearchViewStandart";
            this.Controls.SetChildIndex(this.labelOrganization, 0);
            this.Controls.SetChildIndex(this.labelForm, 0);
            this.Controls.SetChildIndex(this.labelTogs, 0);
            this.Controls.SetChildIndex(this.comboBoxForm, 0);
            this.Controls.SetChildIndex(this.comboBoxTogs, 0);
            this.Controls.SetChildIndex(this.periodControl, 0);
            this.Controls.SetChildIndex(this.statusComboBox, 0);
            this.Controls.SetChildIndex(this.labelStatus, 0);
            this.Controls.SetChildIndex(this.archiveOptionComboBox, 0);
            this.Controls.SetChildIndex(this.labelPeriod, 0);
            this.Controls.SetChildIndex(this.regNumberFilter, 0);
            this.Controls.SetChildIndex(this.sendTimePeriodStandartControlWithAny, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Uses "любой" as the caption for no restriction and filters on StatReportDC.StatusField.
    /// </summary>
    internal class StatReportDCStatusFilter : EnumFilter<StatReportDCStatus>
    {
        public StatReportDCStatusFilter(ComboBoxStatReportDCStatus comboBox)
            : base(comboBox, "любой", StatReportDC.StatusField)
        {
        }

        /// <summary>
        /// Three captioned groups hold the leaf entries, and the last leaf maps to two statuses,
        /// Rejected and Canceled, so choosing it matches either.
        /// </summary>
        protected override Dictionary<String, HashSet<StatReportDCStatus>> CreateFilterDescriptors()
        {
            return Inset.RootDescriptor(
                Inset.Descriptor(
                    "Неотправленные",
                    Inset.Descriptor("Непроверенные", StatReportDCStatus.New),
                    Inset.Descriptor("С ошибками", StatReportDCStatus.SendingFailed),
                    Inset.Descriptor("С предупреждениями", StatReportDCStatus.Registered),
                    Inset.Descriptor("Полностью корректные", StatReportDCStatus.Checked)),
                Inset.Descriptor(
                    "Переданные",
                    Inset.Descriptor("Отправленные", StatReportDCStatus.Sent),
                    Inset.Descriptor("Полученные", StatReportDCStatus.Received)),
                Inset.Descriptor(
                    "Обработанные",
                    Inset.Descriptor("Принятые", StatReportDCStatus.Approved),
                    Inset.Descriptor("Непринятые", StatReportDCStatus.Rejected, StatReportDCStatus.Canceled))).Build();
        }
    }

    public class ComboBoxStatReportDCStatus : ComboBoxUserFriendly<StatReportDCStatus>
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public ComboBoxStatReportDCStatus()
        {
        }
    }

    public class StatReportOrganizationFilter : OrganizationFilter
    {
        /// <summary>
        /// Displays organizations by INN/KPP, searches by title, INN/KPP or OKPO, and builds
        /// conditions with the static GetDbExpression below.
        /// </summary>
        public StatReportOrganizationFilter()
            : base(OrganizationComboBox.OrganizationInfoMode.InnKpp,
                    OrganizationComboBox.OrganizationSearchMode.Title |
                    OrganizationComboBox.OrganizationSearchMode.InnKpp |
                    OrganizationComboBox.OrganizationSearchMode.Okpo,
                    "Введите ОКПО или название",
                    GetDbExpression)
        {
        }

        /// <summary>
        /// A null organization yields False, so no rows match; MatchSubstring and MatchSubstringNot
        /// both produce a MatchSubstring test on the organization Id, and any other operator
        /// produces an equality test on the Id.
        /// </summary>
        private static DbExpression GetDbExpression(SqlOperator sqlOperator, IOrganization organization)
        {
            if (organization == null)
            {
                return DbExpression.False;
            }

            if (sqlOperator == SqlOperator.MatchSubstring || sqlOperator == SqlOperator.MatchSubstringNot)
            {
                return DbExpression.FieldExpression(Organization.IdField, SqlOperator.MatchSubstring, organization.Id);
            }

            return DbExpression.FieldExpression(Organization.IdField, SqlOperator.EqualOperator, organization.Id);
        }
    }
}
