/*
 * A search panel for submission circulations that lays out controls for archive state,
 * organization INN/KPP, status, form, KND, reporting period, comboBoxIdPol and document type. It
 * hands them to the base search view as an array of IUIFilter. Pressing Enter in the period, form,
 * KND, comboBoxIdPol or INN/KPP control starts a search. The INN/KPP control's account list is
 * refilled each time the data provider activates.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Documents;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Fns534Submission
{
    public class Fns534SubmissionSearchViewStandart : SearchViewStandart
    {
        private ComboBoxFns534SubmissionDCStatus statusComboBox;
        private Label labelStatus;
        private ComboBoxSubmissionDocumentType documentTypeComboBox;
        private Label labelDocumentType;
        private ComboBoxArchiveOption archiveOptionComboBox;
        private Label labelPeriod;
        /// <summary>
        /// These three filters wrap combo boxes, so they are built once, in the constructor, after
        /// the combo boxes exist.
        /// </summary>
        private readonly ArchiveOptionFilter archiveOptionFilter;
        private readonly Fns534SubmissionStatusFilter statusFilter;
        private readonly SubmissionDocumentTypeFilter documentTypeFilter;
        private Label labelOrganization;
        private ComboBox comboBoxIdPol;
        private Label labelIdPol;
        private ComboBox comboBoxForm;
        private Label labelForm;
        private Label labelKnd;
        private ComboBox comboBoxKND;
        private Fns534SubmissionDocumentInnKppFilter innKppFilterControl;
        private PeriodControl periodControl;
        private Container components;

        public Fns534SubmissionSearchViewStandart()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because before that call the combo box fields
            // are still null.
            archiveOptionFilter = new ArchiveOptionFilter(archiveOptionComboBox);
            statusFilter = new Fns534SubmissionStatusFilter(statusComboBox);
            documentTypeFilter = new SubmissionDocumentTypeFilter(documentTypeComboBox);
        }

        public override void Activate()
        {
            base.Activate();
            // Focus goes to the organization INN/KPP control each time the view is activated.
            innKppFilterControl.Select();
        }

        /// <summary>
        /// A new array is built on each call. The period, comboBoxIdPol, form and KND filters are
        /// created anew each time, while the archive, status, INN/KPP and document type filters are
        /// the same instances each time. The comboBoxIdPol filter matches both IfnsCodeField and
        /// Inspection.InspectionCodeField.
        /// </summary>
        protected override IUIFilter[] GetFilters()
        {
            return new IUIFilter[]
                {
                    archiveOptionFilter,
                    statusFilter,
                    new PeriodFilter(periodControl, Fns534SubmissionDocument.ReportingPeriodStartField, Fns534SubmissionDocument.ReportingPeriodFinishField),
                    new TextFilterProviderValues(
                        searchDataProvider,
                        synchronizationContext,
                        comboBoxIdPol,
                        "любая",
                        LikeCase.Normal,
                        LikeMode.Normal,
                        Fns534SubmissionDocument.IfnsCodeField, Inspection.InspectionCodeField),
                    new Fns534SubmissionFormnameTextFilter(comboBoxForm),
                    innKppFilterControl,
                    new TextFilterProviderValues(
                        searchDataProvider,
                        synchronizationContext,
                        comboBoxKND,
                        "любой",
                        LikeCase.Normal,
                        LikeMode.Normal,
                        Fns534SubmissionDocument.KndField),
                    documentTypeFilter
                };
        }

        protected override void searchDataProvider_Activated(IDCDataProvider dataProvider)
        {
            // Loads every account from searchDataProvider into the INN/KPP control, so its choices
            // follow the currently active provider.
            innKppFilterControl.SetAccounts(searchDataProvider.GetAllAccounts());
        }

        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            // This handler is attached only to the period, form, KND, comboBoxIdPol and INN/KPP
            // controls, so Enter in the status, type or archive combo boxes does not start a
            // search.
            if (e.KeyCode == Keys.Return)
                RunSearch();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container if one exists, then lets the base class
            // dispose the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Generated Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.periodControl = new TelnoVik.LIT.ReportsSender.Gui.PeriodControl();
            this.comboBoxKND = new System.Windows.Forms.ComboBox();
            this.labelKnd = new System.Windows.Forms.Label();
            this.comboBoxForm = new System.Windows.Forms.ComboBox();
            this.labelForm = new System.Windows.Forms.Label();
            this.labelOrganization = new System.Windows.Forms.Label();
            this.comboBoxIdPol = new System.Windows.Forms.ComboBox();
            this.labelIdPol = new System.Windows.Forms.Label();
            this.statusComboBox = new TelnoVik.LIT.ReportsSender.Views.Search.Fns534Submission.Fns534SubmissionSearchViewStandart.ComboBoxFns534SubmissionDCStatus();
            this.labelStatus = new System.Windows.Forms.Label();
            this.documentTypeComboBox = new TelnoVik.LIT.ReportsSender.Views.Search.Fns534Submission.ComboBoxSubmissionDocumentType();
            this.archiveOptionComboBox = new TelnoVik.LIT.ReportsSender.Views.Search.Standart.ComboBoxArchiveOption();
            this.labelDocumentType = new System.Windows.Forms.Label();
            this.innKppFilterControl = new TelnoVik.LIT.ReportsSender.Views.Search.Fns534Submission.Fns534SubmissionSearchViewStandart.Fns534SubmissionDocumentInnKppFilter();
            this.labelPeriod = new System.Windows.Forms.Label();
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
            // comboBoxKND
            // 
            this.comboBoxKND.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxKND.Location = new System.Drawing.Point(104, 126);
            this.comboBoxKND.Name = "comboBoxKND";
            this.comboBoxKND.Size = new System.Drawing.Size(153, 21);
            this.comboBoxKND.TabIndex = 4;
            this.comboBoxKND.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // labelKnd
            // 
            this.labelKnd.Location = new System.Drawing.Point(3, 129);
            this.labelKnd.Name = "labelKnd";
            this.labelKnd.Size = new System.Drawing.Size(89, 16);
            this.labelKnd.TabIndex = 27;
            this.labelKnd.Text = "КНД:";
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
            // comboBoxIdPol
            // 
            this.comboBoxIdPol.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxIdPol.Location = new System.Drawing.Point(104, 205);
            this.comboBoxIdPol.Name = "comboBoxIdPol";
            this.comboBoxIdPol.Size = new System.Drawing.Size(153, 21);
            this.comboBoxIdPol.TabIndex = 6;
            this.comboBoxIdPol.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // labelIdPol
            // 
            this.labelIdPol.Location = new System.Drawing.Point(3, 208);
            this.labelIdPol.Name = "labelIdPol";
            this.labelIdPol.Size = new System.Drawing.Size(89, 16);
            this.labelIdPol.TabIndex = 19;
            this.labelIdPol.Text = "Код КО:";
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
            // documentTypeComboBox
            // 
            this.documentTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.documentTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.documentTypeComboBox.Location = new System.Drawing.Point(104, 232);
            this.documentTypeComboBox.MaxDropDownItems = 15;
            this.documentTypeComboBox.Name = "documentTypeComboBox";
            this.documentTypeComboBox.Size = new System.Drawing.Size(153, 21);
            this.documentTypeComboBox.TabIndex = 7;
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
            // labelDocumentType
            // 
            this.labelDocumentType.Location = new System.Drawing.Point(3, 235);
            this.labelDocumentType.Name = "labelDocumentType";
            this.labelDocumentType.Size = new System.Drawing.Size(89, 18);
            this.labelDocumentType.TabIndex = 40;
            this.labelDocumentType.Text = "Вид документа:";
            // 
            // innKppFilterControl
            // 
            this.innKppFilterControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.innKppFilterControl.Location = new System.Drawing.Point(104, 28);
            this.innKppFilterControl.Margin = new System.Windows.Forms.Padding(0);
            this.innKppFilterControl.Name = "innKppFilterControl";
            this.innKppFilterControl.Size = new System.Drawing.Size(153, 38);
            this.innKppFilterControl.TabIndex = 1;
            this.innKppFilterControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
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
            // Fns534SubmissionSearchViewStandart
            // 
            this.Controls.Add(this.labelPeriod);
            this.Controls.Add(this.archiveOptionComboBox);
            this.Controls.Add(this.labelDocumentType);
            this.Controls.Add(this.documentTypeComboBox);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.statusComboBox);
            this.Controls.Add(this.periodControl);
            this.Controls.Add(this.innKppFilterControl);
            this.Controls.Add(this.comboBoxKND);
            this.Controls.Add(this.labelKnd);
            this.Controls.Add(this.comboBoxForm);
            this.Controls.Add(this.labelForm);
            this.Controls.Add(this.labelOrganization);
            this.Controls.Add(this.comboBoxIdPol);
            this.Controls.Add(this.labelIdPol);
            this.Name = "Fns534SubmissionSearchViewStandart";
            this.Controls.SetChildIndex(this.labelIdPol, 0);
            this.Controls.SetChildIndex(this.comboBoxIdPol, 0);
            this.Controls.SetChildIndex(this.labelOrganization, 0);
            this.Controls.SetChildIndex(this.labelForm, 0);
            this.Controls.SetChildIndex(this.comboBoxForm, 0);
            this.Controls.SetChildIndex(this.labelKnd, 0);
            this.Controls.SetChildIndex(this.comboBoxKND, 0);
            this.Controls.SetChildIndex(this.innKppFilterControl, 0);           
            this.Controls.SetChildIndex(this.periodControl, 0);
            this.Controls.SetChildIndex(this.statusComboBox, 0);            
            this.Controls.SetChildIndex(this.labelStatus, 0);
            this.Controls.SetChildIndex(this.documentTypeComboBox, 0);
            this.Controls.SetChildIndex(this.labelDocumentType, 0);            
            this.Controls.SetChildIndex(this.archiveOptionComboBox, 0);            
            this.Controls.SetChildIndex(this.labelPeriod, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// A combo box bound to the status enum; statusComboBox uses it, and its selection feeds
        /// statusFilter.
        /// </summary>
        private class ComboBoxFns534SubmissionDCStatus : ComboBoxUserFriendly<Fns534SubmissionDCStatus>
        {
        }

        /// <summary>
        /// An organization filter bound to the submission document's InnField and KppField.
        /// </summary>
        private class Fns534SubmissionDocumentInnKppFilter : OrganizationInnKppFilter
        {
            public Fns534SubmissionDocumentInnKppFilter()
                : base(Fns534SubmissionDocument.InnField, Fns534SubmissionDocument.KppField)
            {
            }
        }
    };
}
