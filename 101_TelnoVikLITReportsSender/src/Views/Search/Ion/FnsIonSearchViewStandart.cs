/*
 * Search panel for ION requests: it lays out the archive, organization, service, status,
 * inspection, send-date and period controls, and GetFilters turns them into IUIFilter objects for
 * the base search view. FnsIonPeriodStandartFilter adapts a period control into a date-range
 * condition on the request document. Pressing Enter runs the search, and each activation of the
 * data provider reloads the accounts into the INN-KPP filter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Ion
{
    public class FnsIonPeriodStandartFilter : IUIFilter
    {
        public FnsIonPeriodStandartFilter(PeriodStandartControlWithAny periodControl)
        {
            this.periodControl = periodControl;
        }

        public DbExpression GetDbExpression()
        {
            if(periodControl.IsAnySelected)
                return DbExpression.True;
            TimeInterval interval = periodControl.Interval;
            // A request matches only when its whole period lies inside the interval: it must begin
            // on or after Start and end on or before End, so one that begins before Start or ends
            // after End is left out. Date drops the time of day before comparing.
            return DbExpression.LogicExpression(LogicOperator.And,
                                                DbExpression.FieldExpression(FnsIonRequestDocument.BeginPeriodField,
                                                                             SqlOperator.GreaterOrEqual, interval.Start.Date),
                                                DbExpression.FieldExpression(FnsIonRequestDocument.EndPeriodField,
                                                                             SqlOperator.LessOrEqual, interval.End.Date)
                );
        }

        /// <summary>
        /// Select, DeSelect and Commit do nothing here; only SelectDefault acts, resetting the
        /// control to any period.
        /// </summary>
        public void Select()
        {
        }

        public void DeSelect()
        {
        }

        public void SelectDefault()
        {
            periodControl.SelectAny();
        }

        public void Commit()
        {
        }

        private readonly PeriodStandartControlWithAny periodControl;
    }

    public class FnsIonSearchViewStandart : SearchViewStandart
    {
        public FnsIonSearchViewStandart()
        {
            InitializeComponent();
            // The archive filter is made once and reused by every GetFilters call.
            archiveOptionFilter = new ArchiveOptionFilter(archiveOptionComboBox);
        }

        public override void Activate()
        {
            base.Activate();
            innKppFilterControl.Select();
        }

        protected override IUIFilter[] GetFilters()
        {
            // Most filters are built anew on each call from the current controls; the archive
            // filter and the INN-KPP control are the same objects every time.
            List<IUIFilter> filters = new List<IUIFilter>();
            filters.Add(archiveOptionFilter);
            filters.Add(innKppFilterControl);
            filters.Add(new FnsIonDocumentTypeTextFilter(comboBoxForm));
            filters.Add(new SendTimeStandartFilter(sendTimePeriodControl));
            filters.Add(new FnsIonPeriodStandartFilter(periodStandartControl));
            filters.Add(new FnsIonDCStatusFilter(comboBoxStatus));
            // The inspection filter reads its values through the search data provider and
            // synchronization context and is given two fields, the request's IFNS code and the
            // circulation's inspection code.
            filters.Add(new TextFilterProviderValues(
                            searchDataProvider, 
                            synchronizationContext, 
                            comboBoxIdPol, 
                            "любая",
                            LikeCase.Normal, 
                            LikeMode.Normal, 
                            FnsIonRequestDocument.IfnsCodeField,
                            FnsIonDC.InspCodeField));
            return filters.ToArray();
        }

        protected override void searchDataProvider_Activated(IDCDataProvider dataProvider)
        {
            innKppFilterControl.SetAccounts(searchDataProvider.GetAllAccounts());
        }

        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return starts a search; this handler is attached to every input control except
            // the archive box.
            if(e.KeyCode == Keys.Return)
            {
                RunSearch();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            labelOrganization = new Label();
            this.comboBoxForm = new ComboBoxAutoWidth();
            this.labelForm = new Label();
            periodStandartControl = new PeriodStandartControlWithAny();
            this.innKppFilterControl = new FnsIonInnKppFilter();
            this.comboBoxStatus = new CombobBoxFnsIonDCStatus();
            this.labelStatus = new Label();
            this.comboBoxIdPol = new ComboBox();
            this.labelIdPol = new Label();
            this.archiveOptionComboBox = new ComboBoxArchiveOption();
            sendTimePeriodControl = new PeriodStandartControlWithAny();
            this.SuspendLayout();
            // 
            // labelOrganization
            // 
            labelOrganization.Location = new Point(3, 30);
            labelOrganization.Name = "labelOrganization";
            labelOrganization.Size = new Size(88, 16);
            labelOrganization.TabIndex = 38;
            labelOrganization.Text = "Организация:";
            // 
            // comboBoxForm
            // 
            this.comboBoxForm.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.comboBoxForm.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxForm.Location = new Point(104, 99);
            this.comboBoxForm.Name = "comboBoxForm";
            this.comboBoxForm.Size = new Size(153, 21);
            this.comboBoxForm.TabIndex = 3;
            this.comboBoxForm.KeyDown += new KeyEventHandler(this.control_KeyDown);
            // 
            // labelForm
            // 
            this.labelForm.Location = new Point(3, 102);
            this.labelForm.Name = "labelForm";
            this.labelForm.Size = new Size(88, 16);
            this.labelForm.TabIndex = 40;
            this.labelForm.Text = "Услуга:";
            // 
            // periodStandartControl
            // 
            periodStandartControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            periodStandartControl.AnyCaption = "Любой";
            periodStandartControl.AutoSize = true;
            periodStandartControl.Caption = "Период";
            periodStandartControl.Location = new Point(6, 197);
            periodStandartControl.Name = "periodStandartControl";
            periodStandartControl.Size = new Size(251, 41);
            periodStandartControl.TabIndex = 6;
            periodStandartControl.KeyDown += new KeyEventHandler(this.control_KeyDown);
            // 
            // innKppFilterControl
            // 
            this.innKppFilterControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.innKppFilterControl.Location = new Point(104, 28);
            this.innKppFilterControl.Margin = new Padding(0);
            this.innKppFilterControl.Name = "innKppFilterControl";
            this.innKppFilterControl.Size = new Size(153, 38);
            this.innKppFilterControl.TabIndex = 1;
            this.innKppFilterControl.KeyDown += new KeyEventHandler(this.control_KeyDown);
            // 
            // comboBoxStatus
            // 
            this.comboBoxStatus.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.comboBoxStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxStatus.Location = new Point(104, 72);
            this.comboBoxStatus.Name = "comboBoxStatus";
            this.comboBoxStatus.Size = new Size(153, 21);
            this.comboBoxStatus.TabIndex = 2;
            this.comboBoxStatus.KeyDown += new KeyEventHandler(this.control_KeyDown);
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new Point(3, 75);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(88, 16);
            this.labelStatus.TabIndex = 43;
            this.labelStatus.Text = "Статус:";
            // 
            // comboBoxIdPol
            // 
            this.comboBoxIdPol.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.comboBoxIdPol.Location = new Point(104, 126);
            this.comboBoxIdPol.Name = "comboBoxIdPol";
            this.comboBoxIdPol.Size = new Size(153, 21);
            this.comboBoxIdPol.TabIndex = 4;
            this.comboBoxIdPol.KeyDown += new KeyEventHandler(this.control_KeyDown);
            // 
            // labelIdPol
            // 
            this.labelIdPol.Location = new Point(3, 129);
            this.labelIdPol.Name = "labelIdPol";
            this.labelIdPol.Size = new Size(88, 16);
            this.labelIdPol.TabIndex = 72;
            this.labelIdPol.Text = "Инспекция:";
            // 
            // archiveOptionComboBox
            // 
            this.archiveOptionComboBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.archiveOptionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.archiveOptionComboBox.Location = new Point(104, 1);
            this.archiveOptionComboBox.MaxDropDownItems = 15;
            this.archiveOptionComboBox.Name = "archiveOptionComboBox";
            this.archiveOptionComboBox.Size = new Size(153, 21);
            this.archiveOptionComboBox.TabIndex = 0;
            // 
            // sendTimePeriodControl
            // 
            sendTimePeriodControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            sendTimePeriodControl.AnyCaption = "Любая";
            sendTimePeriodControl.AutoSize = true;
            sendTimePeriodControl.Caption = "Дата отправки";
            sendTimePeriodControl.Location = new Point(6, 154);
            sendTimePeriodControl.Name = "sendTimePeriodControl";
            sendTimePeriodControl.Size = new Size(251, 41);
            sendTimePeriodControl.TabIndex = 5;
            sendTimePeriodControl.KeyDown += new KeyEventHandler(this.control_KeyDown);
            // 
            // FnsIonSearchViewStandart
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(sendTimePeriodControl);
            this.Controls.Add(this.archiveOptionComboBox); 
            this.Controls.Add(this.comboBoxIdPol);
            this.Controls.Add(this.labelIdPol);
            this.Controls.Add(this.comboBoxStatus);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(periodStandartControl);
            this.Controls.Add(this.comboBoxForm);
            this.Controls.Add(this.labelForm);
            this.Controls.Add(this.innKppFilterControl);
            this.Controls.Add(labelOrganization);
            this.Name = "FnsIonSearchViewStandart";
            this.Controls.SetChildIndex(labelOrganization, 0);
            this.Controls.SetChildIndex(this.innKppFilterControl, 0);
            this.Controls.SetChildIndex(this.labelForm, 0);
            this.Controls.SetChildIndex(this.comboBoxForm, 0);
            this.Controls.SetChildIndex(periodStandartControl, 0);
            this.Controls.SetChildIndex(this.labelStatus, 0);
            this.Controls.SetChildIndex(this.comboBoxStatus, 0);
            this.Controls.SetChildIndex(this.labelIdPol, 0);
            this.Controls.SetChildIndex(this.comboBoxIdPol, 0);
            this.Controls.SetChildIndex(this.archiveOptionComboBox, 0);
            this.Controls.SetChildIndex(sendTimePeriodControl, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private Label labelOrganization;
        private Label labelForm;
        private PeriodStandartControlWithAny periodStandartControl;
        private CombobBoxFnsIonDCStatus comboBoxStatus;
        private Label labelStatus;
        private ComboBoxAutoWidth comboBoxForm;
        private FnsIonInnKppFilter innKppFilterControl;
        private ComboBox comboBoxIdPol;
        private Label labelIdPol;
        private ComboBoxArchiveOption archiveOptionComboBox;
        private ArchiveOptionFilter archiveOptionFilter;
        private PeriodStandartControlWithAny sendTimePeriodControl;

        /// <summary>
        /// INN-KPP filter bound to the INN and KPP fields of the ION request document.
        /// </summary>
        public class FnsIonInnKppFilter : OrganizationInnKppFilter
        {
            public FnsIonInnKppFilter()
                : base(FnsIonRequestDocument.InnField, FnsIonRequestDocument.KppField)
            {}
        }
    }
}
