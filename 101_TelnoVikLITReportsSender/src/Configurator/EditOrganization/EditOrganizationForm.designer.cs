using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.TextBoxes;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    partial class EditOrganizationForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cbUpfrCode = new TelnoVik.LIT.ReportsSender.Gui.CueComboBox();
            this.regnumHelpRunner = new HelpRunner();
            this.pfrChiefSelectCertificateControl = new TelnoVik.LIT.ReportsSender.Gui.SelectCertificateControl();
            this.warrantFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.createWarrantLinkLabel = new System.Windows.Forms.LinkLabel();
            this.changeWarrantButton = new System.Windows.Forms.Button();
            this.chooseWarrantLabel = new System.Windows.Forms.Label();
            this.warrantComboBox = new TelnoVik.LIT.ReportsSender.Configurator.EditOrganization.WarrantOpionsComobox();
            this.showWarrantLinkLabel = new System.Windows.Forms.LinkLabel();
            this.warrantLabel = new System.Windows.Forms.Label();
            this.innKppTextBox = new System.Windows.Forms.TextBox();
            this.selectCertificateControl = new TelnoVik.LIT.ReportsSender.Gui.SelectCertificateControl();
            this.accountCertificateLabel = new System.Windows.Forms.Label();
            this.organizationNameLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.backPanel = new System.Windows.Forms.Panel();
            this.layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.fnsTitleLabel = new System.Windows.Forms.Label();
            this.fnsLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.warrantErrorLabel = new System.Windows.Forms.Label();
            this.separator1Label = new System.Windows.Forms.Label();
            this.pfrTitlePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pfrTitleLabel = new System.Windows.Forms.Label();
            this.pfrTitleWarningLabel = new System.Windows.Forms.Label();
            this.pfrLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.sfrCertificateErrorLabel = new System.Windows.Forms.Label();
            this.pfrCertificateErrorLabel = new System.Windows.Forms.Label();
            this.regNumberLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.mtbRegNumber = new TelnoVik.LIT.ReportsSender.Gui.TextBoxes.DigitalCellTextBox();
            this.mtbRegNumber2 = new TelnoVik.LIT.ReportsSender.Gui.TextBoxes.DigitalCellTextBox();
            this.upfrErrorLabel = new System.Windows.Forms.Label();
            this.upfrLabelsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.regnumberErrorLabel = new System.Windows.Forms.Label();
            this.upfrWarningLabel = new System.Windows.Forms.Label();
            this.fillEdokConnectionStatementLable = new System.Windows.Forms.LinkLabel();
            this.sfrSignCertLabel = new System.Windows.Forms.Label();
            this.sfrSignCertSelectCertificateControl = new TelnoVik.LIT.ReportsSender.Gui.SelectCertificateControl();
            this.separator2Label = new System.Windows.Forms.Label();
            this.fssTitleLabel = new System.Windows.Forms.Label();
            this.fssLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.fssCertLabel = new System.Windows.Forms.Label();
            this.fssSelectCertificateControl = new TelnoVik.LIT.ReportsSender.Gui.SelectCertificateControl();
            this.fssRegnumPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.fssRegnumCellTextBox = new TelnoVik.LIT.ReportsSender.Gui.TextBoxes.DigitalCellTextBox();
            this.fssCertificateErrorLabel = new System.Windows.Forms.Label();
            this.fssLabelsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.fssRegnumErrorLabel = new System.Windows.Forms.Label();
            this.fssRegnumWarningLabel = new System.Windows.Forms.Label();
            this.fssRegnumMismatchErrorLabel = new System.Windows.Forms.Label();
            this.separatorLabel3 = new System.Windows.Forms.Label();
            this.statTitlePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.statTitleLabel = new System.Windows.Forms.Label();
            this.fillStatRequisitesLabel = new System.Windows.Forms.LinkLabel();
            this.statTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.statCertificateControl = new TelnoVik.LIT.ReportsSender.Gui.SelectCertificateControl();
            this.okpoDigitalCellTextBox = new TelnoVik.LIT.ReportsSender.Gui.TextBoxes.DigitalCellTextBox();
            this.statInspectionDigitalCellTextBox = new TelnoVik.LIT.ReportsSender.Gui.TextBoxes.DigitalCellTextBox();
            this.bottomPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label lRegNumber = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lUPfrCode = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lPfrBossCertLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label fssRegnumTitleLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label okpoLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label statInspectionLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label statCertLabel = new System.Windows.Forms.Label();
            this.warrantFlowLayoutPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.backPanel.SuspendLayout();
            this.layoutPanel.SuspendLayout();
            this.fnsLayoutPanel.SuspendLayout();
            this.pfrTitlePanel.SuspendLayout();
            this.pfrLayoutPanel.SuspendLayout();
            this.regNumberLayoutPanel.SuspendLayout();
            this.upfrLabelsPanel.SuspendLayout();
            this.fssLayoutPanel.SuspendLayout();
            this.fssRegnumPanel.SuspendLayout();
            this.fssLabelsPanel.SuspendLayout();
            this.statTitlePanel.SuspendLayout();
            this.statTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lRegNumber
            // 
            lRegNumber.Anchor = System.Windows.Forms.AnchorStyles.Right;
            lRegNumber.AutoSize = true;
            lRegNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            lRegNumber.Location = new System.Drawing.Point(24, 88);
            lRegNumber.Margin = new System.Windows.Forms.Padding(0);
            lRegNumber.Name = "lRegNumber";
            lRegNumber.Size = new System.Drawing.Size(136, 13);
            lRegNumber.TabIndex = 18;
            lRegNumber.Text = "Регистрационный номер:";
            lRegNumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lUPfrCode
            // 
            lUPfrCode.Anchor = System.Windows.Forms.AnchorStyles.Right;
            lUPfrCode.AutoSize = true;
            lUPfrCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            lUPfrCode.Location = new System.Drawing.Point(116, 125);
            lUPfrCode.Margin = new System.Windows.Forms.Padding(0);
            lUPfrCode.Name = "lUPfrCode";
            lUPfrCode.Size = new System.Drawing.Size(44, 13);
            lUPfrCode.TabIndex = 22;
            lUPfrCode.Text = "УПФР:";
            lUPfrCode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lPfrBossCertLabel
            // 
            lPfrBossCertLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            lPfrBossCertLabel.AutoSize = true;
            lPfrBossCertLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            lPfrBossCertLabel.Location = new System.Drawing.Point(60, 51);
            lPfrBossCertLabel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            lPfrBossCertLabel.Name = "lPfrBossCertLabel";
            lPfrBossCertLabel.Size = new System.Drawing.Size(100, 13);
            lPfrBossCertLabel.TabIndex = 15;
            lPfrBossCertLabel.Text = "Сертификат ПФР:";
            lPfrBossCertLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // fssRegnumTitleLabel
            // 
            fssRegnumTitleLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            fssRegnumTitleLabel.AutoSize = true;
            fssRegnumTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            fssRegnumTitleLabel.Location = new System.Drawing.Point(24, 42);
            fssRegnumTitleLabel.Margin = new System.Windows.Forms.Padding(0);
            fssRegnumTitleLabel.Name = "fssRegnumTitleLabel";
            fssRegnumTitleLabel.Size = new System.Drawing.Size(136, 13);
            fssRegnumTitleLabel.TabIndex = 19;
            fssRegnumTitleLabel.Text = "Регистрационный номер:";
            fssRegnumTitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // okpoLabel
            // 
            okpoLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            okpoLabel.AutoSize = true;
            okpoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            okpoLabel.Location = new System.Drawing.Point(119, 85);
            okpoLabel.Margin = new System.Windows.Forms.Padding(0);
            okpoLabel.Name = "okpoLabel";
            okpoLabel.Size = new System.Drawing.Size(41, 13);
            okpoLabel.TabIndex = 22;
            okpoLabel.Text = "ОКПО:";
            okpoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // statInspectionLabel
            // 
            statInspectionLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            statInspectionLabel.AutoSize = true;
            statInspectionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            statInspectionLabel.Location = new System.Drawing.Point(100, 48);
            statInspectionLabel.Margin = new System.Windows.Forms.Padding(0);
            statInspectionLabel.Name = "statInspectionLabel";
            statInspectionLabel.Size = new System.Drawing.Size(60, 13);
            statInspectionLabel.TabIndex = 18;
            statInspectionLabel.Text = "Код ТОГС:";
            statInspectionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // statCertLabel
            // 
            statCertLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            statCertLabel.AutoSize = true;
            statCertLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            statCertLabel.Location = new System.Drawing.Point(89, 11);
            statCertLabel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            statCertLabel.Name = "statCertLabel";
            statCertLabel.Size = new System.Drawing.Size(71, 13);
            statCertLabel.TabIndex = 15;
            statCertLabel.Text = "Сертификат:";
            statCertLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // cbUpfrCode
            // 
            this.cbUpfrCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbUpfrCode.CueText = "Введите или выберите УПФР";
            this.cbUpfrCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.cbUpfrCode.FormattingEnabled = true;
            this.cbUpfrCode.Location = new System.Drawing.Point(180, 122);
            this.cbUpfrCode.Margin = new System.Windows.Forms.Padding(0);
            this.cbUpfrCode.Name = "cbUpfrCode";
            this.cbUpfrCode.Size = new System.Drawing.Size(564, 21);
            this.cbUpfrCode.TabIndex = 23;
            this.cbUpfrCode.SelectedIndexChanged += new System.EventHandler(this.UpfrCodeSelectedIndexChanged);
            this.cbUpfrCode.TextUpdate += new System.EventHandler(this.cbUpfrCode_TextUpdate);
            this.cbUpfrCode.DataSourceChanged += new System.EventHandler(this.UpfrCodeOnDataSourceChanged);
            // 
            // regnumHelpRunner
            // 
            this.regnumHelpRunner.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.regnumHelpRunner.AutoSize = true;
            this.regnumHelpRunner.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.regnumHelpRunner.HelpLink = null;
            this.regnumHelpRunner.Location = new System.Drawing.Point(235, 4);
            this.regnumHelpRunner.Margin = new System.Windows.Forms.Padding(4);
            this.regnumHelpRunner.Name = "regnumHelpRunner";
            this.regnumHelpRunner.Size = new System.Drawing.Size(11, 11);
            this.regnumHelpRunner.TabIndex = 1;
            this.regnumHelpRunner.TabStop = false;
            this.regnumHelpRunner.ToolTip = "Помощь в заполнении поля";
            // 
            // pfrChiefSelectCertificateControl
            // 
            this.pfrChiefSelectCertificateControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pfrChiefSelectCertificateControl.AutoSize = true;
            this.pfrChiefSelectCertificateControl.CanChangeCertificate = true;
            this.pfrChiefSelectCertificateControl.CanClearCertificate = true;
            this.pfrChiefSelectCertificateControl.Certificate = null;
            this.pfrChiefSelectCertificateControl.CertificateText = "Выберите сертификат";
            this.pfrChiefSelectCertificateControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.pfrChiefSelectCertificateControl.Location = new System.Drawing.Point(180, 45);
            this.pfrChiefSelectCertificateControl.Margin = new System.Windows.Forms.Padding(0);
            this.pfrChiefSelectCertificateControl.Name = "pfrChiefSelectCertificateControl";
            this.pfrChiefSelectCertificateControl.Size = new System.Drawing.Size(564, 23);
            this.pfrChiefSelectCertificateControl.TabIndex = 16;
            // 
            // warrantFlowLayoutPanel
            // 
            this.warrantFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.warrantFlowLayoutPanel.Controls.Add(this.tableLayoutPanel1);
            this.warrantFlowLayoutPanel.Location = new System.Drawing.Point(180, 39);
            this.warrantFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.warrantFlowLayoutPanel.Name = "warrantFlowLayoutPanel";
            this.warrantFlowLayoutPanel.Size = new System.Drawing.Size(564, 25);
            this.warrantFlowLayoutPanel.TabIndex = 12;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.createWarrantLinkLabel, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.changeWarrantButton, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.chooseWarrantLabel, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.warrantComboBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.showWarrantLinkLabel, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(543, 25);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // createWarrantLinkLabel
            // 
            this.createWarrantLinkLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.createWarrantLinkLabel.AutoSize = true;
            this.createWarrantLinkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.createWarrantLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 32);
            this.createWarrantLinkLabel.Location = new System.Drawing.Point(439, 7);
            this.createWarrantLinkLabel.Margin = new System.Windows.Forms.Padding(3, 2, 0, 0);
            this.createWarrantLinkLabel.Name = "createWarrantLinkLabel";
            this.createWarrantLinkLabel.Size = new System.Drawing.Size(188, 13);
            this.createWarrantLinkLabel.TabIndex = 11;
            this.createWarrantLinkLabel.TabStop = true;
            this.createWarrantLinkLabel.Text = "Редактировать в «Контур-Экстерн»";
            this.createWarrantLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.createWarrantLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.createWarrantLinkLabel_LinkClicked);
            // 
            // changeWarrantButton
            // 
            this.changeWarrantButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.changeWarrantButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.changeWarrantButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.changeWarrantButton.Location = new System.Drawing.Point(356, 1);
            this.changeWarrantButton.Margin = new System.Windows.Forms.Padding(0);
            this.changeWarrantButton.Name = "changeWarrantButton";
            this.changeWarrantButton.Size = new System.Drawing.Size(80, 23);
            this.changeWarrantButton.TabIndex = 10;
            this.changeWarrantButton.Text = "Изменить...";
            this.changeWarrantButton.UseVisualStyleBackColor = true;
            this.changeWarrantButton.Click += new System.EventHandler(this.changeWarrantButton_Click);
            // 
            // chooseWarrantLabel
            // 
            this.chooseWarrantLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chooseWarrantLabel.AutoSize = true;
            this.chooseWarrantLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            this.chooseWarrantLabel.Location = new System.Drawing.Point(270, 0);
            this.chooseWarrantLabel.Margin = new System.Windows.Forms.Padding(0);
            this.chooseWarrantLabel.Name = "chooseWarrantLabel";
            this.chooseWarrantLabel.Size = new System.Drawing.Size(86, 25);
            this.chooseWarrantLabel.TabIndex = 9;
            this.chooseWarrantLabel.Text = "Выберите файл";
            this.chooseWarrantLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // warrantComboBox
            // 
            this.warrantComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.warrantComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.warrantComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.warrantComboBox.FormattingEnabled = true;
            this.warrantComboBox.Location = new System.Drawing.Point(0, 2);
            this.warrantComboBox.Margin = new System.Windows.Forms.Padding(0);
            this.warrantComboBox.Name = "warrantComboBox";
            this.warrantComboBox.Size = new System.Drawing.Size(189, 21);
            this.warrantComboBox.TabIndex = 7;
            this.warrantComboBox.SelectedIndexChanged += new System.EventHandler(this.warrantComboBox_SelectedIndexChanged);
            // 
            // showWarrantLinkLabel
            // 
            this.showWarrantLinkLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.showWarrantLinkLabel.AutoSize = true;
            this.showWarrantLinkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.showWarrantLinkLabel.Location = new System.Drawing.Point(189, 7);
            this.showWarrantLinkLabel.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.showWarrantLinkLabel.Name = "showWarrantLinkLabel";
            this.showWarrantLinkLabel.Size = new System.Drawing.Size(81, 13);
            this.showWarrantLinkLabel.TabIndex = 8;
            this.showWarrantLinkLabel.TabStop = true;
            this.showWarrantLinkLabel.Text = "Доверенность";
            this.showWarrantLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.showWarrantLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.showWarrantLinkLabel_LinkClicked);
            // 
            // warrantLabel
            // 
            this.warrantLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.warrantLabel.AutoSize = true;
            this.warrantLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.warrantLabel.Location = new System.Drawing.Point(76, 45);
            this.warrantLabel.Margin = new System.Windows.Forms.Padding(3, 4, 0, 3);
            this.warrantLabel.Name = "warrantLabel";
            this.warrantLabel.Size = new System.Drawing.Size(84, 13);
            this.warrantLabel.TabIndex = 6;
            this.warrantLabel.Text = "Доверенность:";
            this.warrantLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // innKppTextBox
            // 
            this.innKppTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.innKppTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.innKppTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.innKppTextBox.ForeColor = System.Drawing.Color.Gray;
            this.innKppTextBox.Location = new System.Drawing.Point(23, 35);
            this.innKppTextBox.Margin = new System.Windows.Forms.Padding(6, 0, 3, 3);
            this.innKppTextBox.Name = "innKppTextBox";
            this.innKppTextBox.ReadOnly = true;
            this.innKppTextBox.Size = new System.Drawing.Size(641, 17);
            this.innKppTextBox.TabIndex = 2;
            this.innKppTextBox.TabStop = false;
            this.innKppTextBox.Text = "6630210253-563201250";
            // 
            // selectCertificateControl
            // 
            this.selectCertificateControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.selectCertificateControl.AutoSize = true;
            this.selectCertificateControl.BackColor = System.Drawing.SystemColors.Window;
            this.selectCertificateControl.CanChangeCertificate = true;
            this.selectCertificateControl.CanClearCertificate = false;
            this.selectCertificateControl.Certificate = null;
            this.selectCertificateControl.CertificateText = "Выберите сертификат";
            this.selectCertificateControl.Location = new System.Drawing.Point(180, 3);
            this.selectCertificateControl.Margin = new System.Windows.Forms.Padding(0);
            this.selectCertificateControl.Name = "selectCertificateControl";
            this.selectCertificateControl.Size = new System.Drawing.Size(564, 21);
            this.selectCertificateControl.TabIndex = 5;
            // 
            // accountCertificateLabel
            // 
            this.accountCertificateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.accountCertificateLabel.AutoSize = true;
            this.accountCertificateLabel.Location = new System.Drawing.Point(89, 8);
            this.accountCertificateLabel.Margin = new System.Windows.Forms.Padding(3, 5, 0, 3);
            this.accountCertificateLabel.Name = "accountCertificateLabel";
            this.accountCertificateLabel.Size = new System.Drawing.Size(71, 13);
            this.accountCertificateLabel.TabIndex = 4;
            this.accountCertificateLabel.Text = "Сертификат:";
            this.accountCertificateLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // organizationNameLabel
            // 
            this.organizationNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.organizationNameLabel.AutoEllipsis = true;
            this.organizationNameLabel.BackColor = System.Drawing.SystemColors.Window;
            this.organizationNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.organizationNameLabel.Location = new System.Drawing.Point(20, 17);
            this.organizationNameLabel.MaximumSize = new System.Drawing.Size(0, 50);
            this.organizationNameLabel.Name = "organizationNameLabel";
            this.organizationNameLabel.Size = new System.Drawing.Size(738, 18);
            this.organizationNameLabel.TabIndex = 1;
            this.organizationNameLabel.Text = "ООО \"Боярыня Морозова\"";
            this.organizationNameLabel.DoubleClick += new System.EventHandler(this.organizationNameLabel_DoubleClick);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Location = new System.Drawing.Point(605, 468);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(85, 26);
            this.saveButton.TabIndex = 25;
            this.saveButton.Text = "Сохранить";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(696, 468);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(85, 26);
            this.closeButton.TabIndex = 26;
            this.closeButton.Text = "Отменить";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // backPanel
            // 
            this.backPanel.AutoScroll = true;
            this.backPanel.BackColor = System.Drawing.SystemColors.Window;
            this.backPanel.Controls.Add(this.layoutPanel);
            this.backPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backPanel.Location = new System.Drawing.Point(0, 0);
            this.backPanel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 100);
            this.backPanel.Name = "backPanel";
            this.backPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 100);
            this.backPanel.Size = new System.Drawing.Size(795, 462);
            this.backPanel.TabIndex = 1;
            // 
            // layoutPanel
            // 
            this.layoutPanel.AutoSize = true;
            this.layoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.layoutPanel.ColumnCount = 1;
            this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layoutPanel.Controls.Add(this.organizationNameLabel, 0, 0);
            this.layoutPanel.Controls.Add(this.innKppTextBox, 0, 1);
            this.layoutPanel.Controls.Add(this.fnsTitleLabel, 0, 3);
            this.layoutPanel.Controls.Add(this.fnsLayoutPanel, 0, 4);
            this.layoutPanel.Controls.Add(this.separator1Label, 0, 5);
            this.layoutPanel.Controls.Add(this.pfrTitlePanel, 0, 6);
            this.layoutPanel.Controls.Add(this.pfrLayoutPanel, 0, 7);
            this.layoutPanel.Controls.Add(this.separator2Label, 0, 8);
            this.layoutPanel.Controls.Add(this.fssTitleLabel, 0, 10);
            this.layoutPanel.Controls.Add(this.fssLayoutPanel, 0, 11);
            this.layoutPanel.Controls.Add(this.separatorLabel3, 0, 13);
            this.layoutPanel.Controls.Add(this.statTitlePanel, 0, 14);
            this.layoutPanel.Controls.Add(this.statTableLayoutPanel, 0, 15);
            this.layoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.layoutPanel.Location = new System.Drawing.Point(0, 0);
            this.layoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.layoutPanel.Name = "layoutPanel";
            this.layoutPanel.Padding = new System.Windows.Forms.Padding(17);
            this.layoutPanel.RowCount = 16;
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.layoutPanel.Size = new System.Drawing.Size(778, 685);
            this.layoutPanel.TabIndex = 1;
            // 
            // fnsTitleLabel
            // 
            this.fnsTitleLabel.AutoSize = true;
            this.fnsTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.fnsTitleLabel.Location = new System.Drawing.Point(20, 75);
            this.fnsTitleLabel.Name = "fnsTitleLabel";
            this.fnsTitleLabel.Size = new System.Drawing.Size(122, 17);
            this.fnsTitleLabel.TabIndex = 3;
            this.fnsTitleLabel.Text = "Отчетность ФНС";
            // 
            // fnsLayoutPanel
            // 
            this.fnsLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fnsLayoutPanel.ColumnCount = 3;
            this.fnsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.fnsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.fnsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.fnsLayoutPanel.Controls.Add(this.warrantFlowLayoutPanel, 2, 3);
            this.fnsLayoutPanel.Controls.Add(this.warrantLabel, 0, 3);
            this.fnsLayoutPanel.Controls.Add(this.selectCertificateControl, 2, 1);
            this.fnsLayoutPanel.Controls.Add(this.accountCertificateLabel, 0, 1);
            this.fnsLayoutPanel.Controls.Add(this.warrantErrorLabel, 2, 4);
            this.fnsLayoutPanel.Location = new System.Drawing.Point(17, 92);
            this.fnsLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.fnsLayoutPanel.Name = "fnsLayoutPanel";
            this.fnsLayoutPanel.RowCount = 5;
            this.fnsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.fnsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.fnsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.fnsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.fnsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.fnsLayoutPanel.Size = new System.Drawing.Size(744, 90);
            this.fnsLayoutPanel.TabIndex = 3;
            // 
            // warrantErrorLabel
            // 
            this.warrantErrorLabel.AutoSize = true;
            this.warrantErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.warrantErrorLabel.Location = new System.Drawing.Point(180, 64);
            this.warrantErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.warrantErrorLabel.Name = "warrantErrorLabel";
            this.warrantErrorLabel.Size = new System.Drawing.Size(165, 13);
            this.warrantErrorLabel.TabIndex = 12;
            this.warrantErrorLabel.Text = "Не выбран файл доверенности";
            this.warrantErrorLabel.Visible = false;
            // 
            // separator1Label
            // 
            this.separator1Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separator1Label.BackColor = System.Drawing.Color.Gray;
            this.separator1Label.Location = new System.Drawing.Point(17, 182);
            this.separator1Label.Margin = new System.Windows.Forms.Padding(0);
            this.separator1Label.Name = "separator1Label";
            this.separator1Label.Size = new System.Drawing.Size(744, 1);
            this.separator1Label.TabIndex = 4;
            // 
            // pfrTitlePanel
            // 
            this.pfrTitlePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pfrTitlePanel.Controls.Add(this.pfrTitleLabel);
            this.pfrTitlePanel.Controls.Add(this.pfrTitleWarningLabel);
            this.pfrTitlePanel.Location = new System.Drawing.Point(17, 192);
            this.pfrTitlePanel.Margin = new System.Windows.Forms.Padding(0);
            this.pfrTitlePanel.Name = "pfrTitlePanel";
            this.pfrTitlePanel.Size = new System.Drawing.Size(744, 18);
            this.pfrTitlePanel.TabIndex = 7;
            // 
            // pfrTitleLabel
            // 
            this.pfrTitleLabel.AutoSize = true;
            this.pfrTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.pfrTitleLabel.Location = new System.Drawing.Point(3, 0);
            this.pfrTitleLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.pfrTitleLabel.Name = "pfrTitleLabel";
            this.pfrTitleLabel.Size = new System.Drawing.Size(169, 17);
            this.pfrTitleLabel.TabIndex = 13;
            this.pfrTitleLabel.Text = "Отчетность ПФР и СФР";
            // 
            // pfrTitleWarningLabel
            // 
            this.pfrTitleWarningLabel.AutoSize = true;
            this.pfrTitleWarningLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.pfrTitleWarningLabel.ForeColor = System.Drawing.Color.Red;
            this.pfrTitleWarningLabel.Location = new System.Drawing.Point(0, 17);
            this.pfrTitleWarningLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.pfrTitleWarningLabel.Name = "pfrTitleWarningLabel";
            this.pfrTitleWarningLabel.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.pfrTitleWarningLabel.Size = new System.Drawing.Size(575, 17);
            this.pfrTitleWarningLabel.TabIndex = 14;
            this.pfrTitleWarningLabel.Text = "(Организация заблокирована в сервисе ПФР. Для активации нажмите «Сохранить»)";
            this.pfrTitleWarningLabel.Visible = false;
            // 
            // pfrLayoutPanel
            // 
            this.pfrLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pfrLayoutPanel.AutoSize = true;
            this.pfrLayoutPanel.ColumnCount = 3;
            this.pfrLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.pfrLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pfrLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pfrLayoutPanel.Controls.Add(this.sfrCertificateErrorLabel, 2, 2);
            this.pfrLayoutPanel.Controls.Add(this.cbUpfrCode, 2, 7);
            this.pfrLayoutPanel.Controls.Add(lUPfrCode, 0, 7);
            this.pfrLayoutPanel.Controls.Add(lRegNumber, 0, 5);
            this.pfrLayoutPanel.Controls.Add(this.pfrChiefSelectCertificateControl, 2, 3);
            this.pfrLayoutPanel.Controls.Add(lPfrBossCertLabel, 0, 3);
            this.pfrLayoutPanel.Controls.Add(this.pfrCertificateErrorLabel, 2, 4);
            this.pfrLayoutPanel.Controls.Add(this.regNumberLayoutPanel, 2, 5);
            this.pfrLayoutPanel.Controls.Add(this.upfrErrorLabel, 2, 8);
            this.pfrLayoutPanel.Controls.Add(this.upfrLabelsPanel, 2, 6);
            this.pfrLayoutPanel.Controls.Add(this.fillEdokConnectionStatementLable, 2, 9);
            this.pfrLayoutPanel.Controls.Add(this.sfrSignCertLabel, 0, 1);
            this.pfrLayoutPanel.Controls.Add(this.sfrSignCertSelectCertificateControl, 2, 1);
            this.pfrLayoutPanel.Location = new System.Drawing.Point(17, 210);
            this.pfrLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.pfrLayoutPanel.Name = "pfrLayoutPanel";
            this.pfrLayoutPanel.RowCount = 11;
            this.pfrLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.pfrLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.pfrLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.pfrLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.pfrLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.pfrLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pfrLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.pfrLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pfrLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.pfrLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pfrLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pfrLayoutPanel.Size = new System.Drawing.Size(744, 199);
            this.pfrLayoutPanel.TabIndex = 6;
            // 
            // sfrCertificateErrorLabel
            // 
            this.sfrCertificateErrorLabel.AutoSize = true;
            this.sfrCertificateErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.sfrCertificateErrorLabel.Location = new System.Drawing.Point(180, 28);
            this.sfrCertificateErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.sfrCertificateErrorLabel.Name = "sfrCertificateErrorLabel";
            this.sfrCertificateErrorLabel.Size = new System.Drawing.Size(125, 13);
            this.sfrCertificateErrorLabel.TabIndex = 29;
            this.sfrCertificateErrorLabel.Text = "Не выбран сертификат";
            this.sfrCertificateErrorLabel.Visible = false;
            // 
            // pfrCertificateErrorLabel
            // 
            this.pfrCertificateErrorLabel.AutoSize = true;
            this.pfrCertificateErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.pfrCertificateErrorLabel.Location = new System.Drawing.Point(180, 68);
            this.pfrCertificateErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.pfrCertificateErrorLabel.Name = "pfrCertificateErrorLabel";
            this.pfrCertificateErrorLabel.Size = new System.Drawing.Size(125, 13);
            this.pfrCertificateErrorLabel.TabIndex = 17;
            this.pfrCertificateErrorLabel.Text = "Не выбран сертификат";
            this.pfrCertificateErrorLabel.Visible = false;
            // 
            // regNumberLayoutPanel
            // 
            this.regNumberLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.regNumberLayoutPanel.Controls.Add(this.mtbRegNumber);
            this.regNumberLayoutPanel.Controls.Add(this.regnumHelpRunner);
            this.regNumberLayoutPanel.Controls.Add(this.mtbRegNumber2);
            this.regNumberLayoutPanel.Location = new System.Drawing.Point(180, 85);
            this.regNumberLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.regNumberLayoutPanel.Name = "regNumberLayoutPanel";
            this.regNumberLayoutPanel.Size = new System.Drawing.Size(564, 20);
            this.regNumberLayoutPanel.TabIndex = 16;
            // 
            // mtbRegNumber
            // 
            this.mtbRegNumber.CellMask = "###-###-######";
            this.mtbRegNumber.Location = new System.Drawing.Point(0, 0);
            this.mtbRegNumber.Margin = new System.Windows.Forms.Padding(0);
            this.mtbRegNumber.Name = "mtbRegNumber";
            this.mtbRegNumber.Size = new System.Drawing.Size(231, 20);
            this.mtbRegNumber.TabIndex = 19;
            this.mtbRegNumber.TextChanged += new System.EventHandler(this.RegNumberTextChanged);
            // 
            // mtbRegNumber2
            // 
            this.mtbRegNumber2.CellMask = "###-###-######";
            this.mtbRegNumber2.Location = new System.Drawing.Point(250, 0);
            this.mtbRegNumber2.Margin = new System.Windows.Forms.Padding(0);
            this.mtbRegNumber2.Name = "mtbRegNumber2";
            this.mtbRegNumber2.Size = new System.Drawing.Size(231, 20);
            this.mtbRegNumber2.TabIndex = 20;
            this.mtbRegNumber2.TextChanged += new System.EventHandler(this.RegNumberTextChanged);
            // 
            // upfrErrorLabel
            // 
            this.upfrErrorLabel.AutoSize = true;
            this.upfrErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.upfrErrorLabel.Location = new System.Drawing.Point(180, 142);
            this.upfrErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.upfrErrorLabel.Name = "upfrErrorLabel";
            this.upfrErrorLabel.Size = new System.Drawing.Size(166, 13);
            this.upfrErrorLabel.TabIndex = 24;
            this.upfrErrorLabel.Text = "Не заполнено название УПФР";
            this.upfrErrorLabel.Visible = false;
            // 
            // upfrLabelsPanel
            // 
            this.upfrLabelsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.upfrLabelsPanel.Controls.Add(this.regnumberErrorLabel);
            this.upfrLabelsPanel.Controls.Add(this.upfrWarningLabel);
            this.upfrLabelsPanel.Location = new System.Drawing.Point(180, 105);
            this.upfrLabelsPanel.Margin = new System.Windows.Forms.Padding(0);
            this.upfrLabelsPanel.Name = "upfrLabelsPanel";
            this.upfrLabelsPanel.Size = new System.Drawing.Size(564, 17);
            this.upfrLabelsPanel.TabIndex = 25;
            // 
            // regnumberErrorLabel
            // 
            this.regnumberErrorLabel.AutoSize = true;
            this.regnumberErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.regnumberErrorLabel.Location = new System.Drawing.Point(0, 0);
            this.regnumberErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.regnumberErrorLabel.Name = "regnumberErrorLabel";
            this.regnumberErrorLabel.Size = new System.Drawing.Size(200, 13);
            this.regnumberErrorLabel.TabIndex = 21;
            this.regnumberErrorLabel.Text = "Не заполнен регистрационный номер";
            this.regnumberErrorLabel.Visible = false;
            // 
            // upfrWarningLabel
            // 
            this.upfrWarningLabel.AutoSize = true;
            this.upfrWarningLabel.ForeColor = System.Drawing.Color.Gray;
            this.upfrWarningLabel.Location = new System.Drawing.Point(200, 0);
            this.upfrWarningLabel.Margin = new System.Windows.Forms.Padding(0);
            this.upfrWarningLabel.Name = "upfrWarningLabel";
            this.upfrWarningLabel.Size = new System.Drawing.Size(147, 13);
            this.upfrWarningLabel.TabIndex = 27;
            this.upfrWarningLabel.Text = "Код выбран автоматически";
            this.upfrWarningLabel.Visible = false;
            // 
            // fillEdokConnectionStatementLable
            // 
            this.fillEdokConnectionStatementLable.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.fillEdokConnectionStatementLable.AutoSize = true;
            this.fillEdokConnectionStatementLable.Location = new System.Drawing.Point(183, 162);
            this.fillEdokConnectionStatementLable.Name = "fillEdokConnectionStatementLable";
            this.fillEdokConnectionStatementLable.Size = new System.Drawing.Size(241, 13);
            this.fillEdokConnectionStatementLable.TabIndex = 26;
            this.fillEdokConnectionStatementLable.TabStop = true;
            this.fillEdokConnectionStatementLable.Text = "Заполнить заявление на подключение к ПФР";
            this.fillEdokConnectionStatementLable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.fillEdokConnectionStatementLabel_LinkClicked);
            // 
            // sfrSignCertLabel
            // 
            this.sfrSignCertLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.sfrSignCertLabel.AutoSize = true;
            this.sfrSignCertLabel.Location = new System.Drawing.Point(61, 11);
            this.sfrSignCertLabel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.sfrSignCertLabel.Name = "sfrSignCertLabel";
            this.sfrSignCertLabel.Size = new System.Drawing.Size(99, 13);
            this.sfrSignCertLabel.TabIndex = 27;
            this.sfrSignCertLabel.Text = "Сертификат СФР:";
            this.sfrSignCertLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // sfrSignCertSelectCertificateControl
            // 
            this.sfrSignCertSelectCertificateControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sfrSignCertSelectCertificateControl.AutoSize = true;
            this.sfrSignCertSelectCertificateControl.CanChangeCertificate = true;
            this.sfrSignCertSelectCertificateControl.CanClearCertificate = true;
            this.sfrSignCertSelectCertificateControl.Certificate = null;
            this.sfrSignCertSelectCertificateControl.CertificateText = "Выберите сертификат";
            this.sfrSignCertSelectCertificateControl.Location = new System.Drawing.Point(180, 5);
            this.sfrSignCertSelectCertificateControl.Margin = new System.Windows.Forms.Padding(0);
            this.sfrSignCertSelectCertificateControl.Name = "sfrSignCertSelectCertificateControl";
            this.sfrSignCertSelectCertificateControl.Size = new System.Drawing.Size(564, 23);
            this.sfrSignCertSelectCertificateControl.TabIndex = 28;
            // 
            // separator2Label
            // 
            this.separator2Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separator2Label.BackColor = System.Drawing.Color.Gray;
            this.separator2Label.Location = new System.Drawing.Point(17, 409);
            this.separator2Label.Margin = new System.Windows.Forms.Padding(0);
            this.separator2Label.Name = "separator2Label";
            this.separator2Label.Size = new System.Drawing.Size(744, 1);
            this.separator2Label.TabIndex = 4;
            // 
            // fssTitleLabel
            // 
            this.fssTitleLabel.AutoSize = true;
            this.fssTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.fssTitleLabel.Location = new System.Drawing.Point(20, 420);
            this.fssTitleLabel.Name = "fssTitleLabel";
            this.fssTitleLabel.Size = new System.Drawing.Size(121, 17);
            this.fssTitleLabel.TabIndex = 8;
            this.fssTitleLabel.Text = "Отчетность ФСС";
            // 
            // fssLayoutPanel
            // 
            this.fssLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fssLayoutPanel.AutoSize = true;
            this.fssLayoutPanel.ColumnCount = 3;
            this.fssLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.fssLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.fssLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.fssLayoutPanel.Controls.Add(fssRegnumTitleLabel, 0, 3);
            this.fssLayoutPanel.Controls.Add(this.fssCertLabel, 0, 1);
            this.fssLayoutPanel.Controls.Add(this.fssSelectCertificateControl, 2, 1);
            this.fssLayoutPanel.Controls.Add(this.fssRegnumPanel, 2, 3);
            this.fssLayoutPanel.Controls.Add(this.fssCertificateErrorLabel, 2, 2);
            this.fssLayoutPanel.Controls.Add(this.fssLabelsPanel, 2, 4);
            this.fssLayoutPanel.Location = new System.Drawing.Point(17, 437);
            this.fssLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.fssLayoutPanel.Name = "fssLayoutPanel";
            this.fssLayoutPanel.RowCount = 5;
            this.fssLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.fssLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.fssLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.fssLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.fssLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.fssLayoutPanel.Size = new System.Drawing.Size(744, 79);
            this.fssLayoutPanel.TabIndex = 9;
            // 
            // fssCertLabel
            // 
            this.fssCertLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fssCertLabel.AutoSize = true;
            this.fssCertLabel.Location = new System.Drawing.Point(89, 8);
            this.fssCertLabel.Margin = new System.Windows.Forms.Padding(3, 5, 0, 3);
            this.fssCertLabel.Name = "fssCertLabel";
            this.fssCertLabel.Size = new System.Drawing.Size(71, 13);
            this.fssCertLabel.TabIndex = 5;
            this.fssCertLabel.Text = "Сертификат:";
            this.fssCertLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // fssSelectCertificateControl
            // 
            this.fssSelectCertificateControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fssSelectCertificateControl.AutoSize = true;
            this.fssSelectCertificateControl.BackColor = System.Drawing.SystemColors.Window;
            this.fssSelectCertificateControl.CanChangeCertificate = true;
            this.fssSelectCertificateControl.CanClearCertificate = true;
            this.fssSelectCertificateControl.Certificate = null;
            this.fssSelectCertificateControl.CertificateText = "Выберите сертификат";
            this.fssSelectCertificateControl.Location = new System.Drawing.Point(180, 3);
            this.fssSelectCertificateControl.Margin = new System.Windows.Forms.Padding(0);
            this.fssSelectCertificateControl.Name = "fssSelectCertificateControl";
            this.fssSelectCertificateControl.Size = new System.Drawing.Size(564, 21);
            this.fssSelectCertificateControl.TabIndex = 20;
            // 
            // fssRegnumPanel
            // 
            this.fssRegnumPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fssRegnumPanel.AutoSize = true;
            this.fssRegnumPanel.Controls.Add(this.fssRegnumCellTextBox);
            this.fssRegnumPanel.Location = new System.Drawing.Point(180, 39);
            this.fssRegnumPanel.Margin = new System.Windows.Forms.Padding(0);
            this.fssRegnumPanel.Name = "fssRegnumPanel";
            this.fssRegnumPanel.Size = new System.Drawing.Size(564, 20);
            this.fssRegnumPanel.TabIndex = 20;
            // 
            // fssRegnumCellTextBox
            // 
            this.fssRegnumCellTextBox.CellMask = "##########";
            this.fssRegnumCellTextBox.Location = new System.Drawing.Point(0, 0);
            this.fssRegnumCellTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.fssRegnumCellTextBox.Name = "fssRegnumCellTextBox";
            this.fssRegnumCellTextBox.Size = new System.Drawing.Size(180, 20);
            this.fssRegnumCellTextBox.TabIndex = 12;
            // 
            // fssCertificateErrorLabel
            // 
            this.fssCertificateErrorLabel.AutoSize = true;
            this.fssCertificateErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.fssCertificateErrorLabel.Location = new System.Drawing.Point(180, 24);
            this.fssCertificateErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.fssCertificateErrorLabel.Name = "fssCertificateErrorLabel";
            this.fssCertificateErrorLabel.Size = new System.Drawing.Size(125, 13);
            this.fssCertificateErrorLabel.TabIndex = 22;
            this.fssCertificateErrorLabel.Text = "Не выбран сертификат";
            this.fssCertificateErrorLabel.Visible = false;
            // 
            // fssLabelsPanel
            // 
            this.fssLabelsPanel.Controls.Add(this.fssRegnumErrorLabel);
            this.fssLabelsPanel.Controls.Add(this.fssRegnumWarningLabel);
            this.fssLabelsPanel.Controls.Add(this.fssRegnumMismatchErrorLabel);
            this.fssLabelsPanel.Location = new System.Drawing.Point(180, 59);
            this.fssLabelsPanel.Margin = new System.Windows.Forms.Padding(0);
            this.fssLabelsPanel.Name = "fssLabelsPanel";
            this.fssLabelsPanel.Size = new System.Drawing.Size(561, 20);
            this.fssLabelsPanel.TabIndex = 23;
            // 
            // fssRegnumErrorLabel
            // 
            this.fssRegnumErrorLabel.AutoSize = true;
            this.fssRegnumErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.fssRegnumErrorLabel.Location = new System.Drawing.Point(0, 0);
            this.fssRegnumErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.fssRegnumErrorLabel.Name = "fssRegnumErrorLabel";
            this.fssRegnumErrorLabel.Size = new System.Drawing.Size(200, 13);
            this.fssRegnumErrorLabel.TabIndex = 21;
            this.fssRegnumErrorLabel.Text = "Не заполнен регистрационный номер";
            this.fssRegnumErrorLabel.Visible = false;
            // 
            // fssRegnumWarningLabel
            // 
            this.fssRegnumWarningLabel.AutoSize = true;
            this.fssRegnumWarningLabel.ForeColor = System.Drawing.Color.Gray;
            this.fssRegnumWarningLabel.Location = new System.Drawing.Point(200, 0);
            this.fssRegnumWarningLabel.Margin = new System.Windows.Forms.Padding(0);
            this.fssRegnumWarningLabel.Name = "fssRegnumWarningLabel";
            this.fssRegnumWarningLabel.Size = new System.Drawing.Size(291, 13);
            this.fssRegnumWarningLabel.TabIndex = 13;
            this.fssRegnumWarningLabel.Text = "Определен автоматически из выбранного сертификата";
            this.fssRegnumWarningLabel.Visible = false;
            // 
            // fssRegnumMismatchErrorLabel
            // 
            this.fssRegnumMismatchErrorLabel.AutoSize = true;
            this.fssRegnumMismatchErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.fssRegnumMismatchErrorLabel.Location = new System.Drawing.Point(0, 13);
            this.fssRegnumMismatchErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.fssRegnumMismatchErrorLabel.Name = "fssRegnumMismatchErrorLabel";
            this.fssRegnumMismatchErrorLabel.Size = new System.Drawing.Size(396, 13);
            this.fssRegnumMismatchErrorLabel.TabIndex = 22;
            this.fssRegnumMismatchErrorLabel.Text = "Регистрационный номер отличается от значения в выбранном сертификате";
            this.fssRegnumMismatchErrorLabel.Visible = false;
            // 
            // separatorLabel3
            // 
            this.separatorLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorLabel3.BackColor = System.Drawing.Color.Gray;
            this.separatorLabel3.Location = new System.Drawing.Point(17, 521);
            this.separatorLabel3.Margin = new System.Windows.Forms.Padding(0);
            this.separatorLabel3.Name = "separatorLabel3";
            this.separatorLabel3.Size = new System.Drawing.Size(744, 1);
            this.separatorLabel3.TabIndex = 12;
            // 
            // statTitlePanel
            // 
            this.statTitlePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statTitlePanel.Controls.Add(this.statTitleLabel);
            this.statTitlePanel.Controls.Add(this.fillStatRequisitesLabel);
            this.statTitlePanel.Location = new System.Drawing.Point(17, 531);
            this.statTitlePanel.Margin = new System.Windows.Forms.Padding(0);
            this.statTitlePanel.Name = "statTitlePanel";
            this.statTitlePanel.Size = new System.Drawing.Size(744, 18);
            this.statTitlePanel.TabIndex = 13;
            // 
            // statTitleLabel
            // 
            this.statTitleLabel.AutoSize = true;
            this.statTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.statTitleLabel.Location = new System.Drawing.Point(3, 0);
            this.statTitleLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.statTitleLabel.Name = "statTitleLabel";
            this.statTitleLabel.Size = new System.Drawing.Size(143, 17);
            this.statTitleLabel.TabIndex = 13;
            this.statTitleLabel.Text = "Отчетность Росстат";
            // 
            // fillStatRequisitesLabel
            // 
            this.fillStatRequisitesLabel.AutoSize = true;
            this.fillStatRequisitesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.fillStatRequisitesLabel.ForeColor = System.Drawing.Color.Gray;
            this.fillStatRequisitesLabel.LinkArea = new System.Windows.Forms.LinkArea(54, 16);
            this.fillStatRequisitesLabel.Location = new System.Drawing.Point(146, 0);
            this.fillStatRequisitesLabel.Margin = new System.Windows.Forms.Padding(0);
            this.fillStatRequisitesLabel.Name = "fillStatRequisitesLabel";
            this.fillStatRequisitesLabel.Size = new System.Drawing.Size(519, 18);
            this.fillStatRequisitesLabel.TabIndex = 14;
            this.fillStatRequisitesLabel.TabStop = true;
            this.fillStatRequisitesLabel.Text = "(ТОГС и ОКПО заполняются в «Реквизитах плательщика» в «Контур-Экстерн»)";
            this.fillStatRequisitesLabel.UseCompatibleTextRendering = true;
            this.fillStatRequisitesLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.fillStatRequisitesLabel_LinkClicked);
            // 
            // statTableLayoutPanel
            // 
            this.statTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statTableLayoutPanel.AutoSize = true;
            this.statTableLayoutPanel.ColumnCount = 3;
            this.statTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.statTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.statTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.statTableLayoutPanel.Controls.Add(okpoLabel, 0, 5);
            this.statTableLayoutPanel.Controls.Add(statInspectionLabel, 0, 3);
            this.statTableLayoutPanel.Controls.Add(this.statCertificateControl, 2, 1);
            this.statTableLayoutPanel.Controls.Add(statCertLabel, 0, 1);
            this.statTableLayoutPanel.Controls.Add(this.okpoDigitalCellTextBox, 2, 5);
            this.statTableLayoutPanel.Controls.Add(this.statInspectionDigitalCellTextBox, 2, 3);
            this.statTableLayoutPanel.Location = new System.Drawing.Point(17, 549);
            this.statTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.statTableLayoutPanel.Name = "statTableLayoutPanel";
            this.statTableLayoutPanel.RowCount = 7;
            this.statTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.statTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.statTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.statTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.statTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.statTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.statTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.statTableLayoutPanel.Size = new System.Drawing.Size(744, 119);
            this.statTableLayoutPanel.TabIndex = 11;
            // 
            // statCertificateControl
            // 
            this.statCertificateControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statCertificateControl.AutoSize = true;
            this.statCertificateControl.CanChangeCertificate = false;
            this.statCertificateControl.CanClearCertificate = false;
            this.statCertificateControl.Certificate = null;
            this.statCertificateControl.CertificateText = "Выберите сертификат";
            this.statCertificateControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.statCertificateControl.Location = new System.Drawing.Point(180, 5);
            this.statCertificateControl.Margin = new System.Windows.Forms.Padding(0);
            this.statCertificateControl.Name = "statCertificateControl";
            this.statCertificateControl.Size = new System.Drawing.Size(564, 23);
            this.statCertificateControl.TabIndex = 16;
            // 
            // okpoDigitalCellTextBox
            // 
            this.okpoDigitalCellTextBox.CellMask = "##############";
            this.okpoDigitalCellTextBox.Enabled = false;
            this.okpoDigitalCellTextBox.Location = new System.Drawing.Point(180, 82);
            this.okpoDigitalCellTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.okpoDigitalCellTextBox.Name = "okpoDigitalCellTextBox";
            this.okpoDigitalCellTextBox.Size = new System.Drawing.Size(276, 20);
            this.okpoDigitalCellTextBox.TabIndex = 23;
            // 
            // statInspectionDigitalCellTextBox
            // 
            this.statInspectionDigitalCellTextBox.CellMask = "##-##";
            this.statInspectionDigitalCellTextBox.Enabled = false;
            this.statInspectionDigitalCellTextBox.Location = new System.Drawing.Point(180, 45);
            this.statInspectionDigitalCellTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.statInspectionDigitalCellTextBox.Name = "statInspectionDigitalCellTextBox";
            this.statInspectionDigitalCellTextBox.Size = new System.Drawing.Size(231, 20);
            this.statInspectionDigitalCellTextBox.TabIndex = 19;
            // 
            // bottomPanel
            // 
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 462);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(795, 40);
            this.bottomPanel.TabIndex = 27;
            // 
            // EditOrganizationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(795, 502);
            this.Controls.Add(this.backPanel);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.bottomPanel);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(811, 774);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(811, 541);
            this.Name = "EditOrganizationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Реквизиты организации";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditOrganizationForm_FormClosing);
            this.Shown += new System.EventHandler(this.OnShown);
            this.warrantFlowLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.backPanel.ResumeLayout(false);
            this.backPanel.PerformLayout();
            this.layoutPanel.ResumeLayout(false);
            this.layoutPanel.PerformLayout();
            this.fnsLayoutPanel.ResumeLayout(false);
            this.fnsLayoutPanel.PerformLayout();
            this.pfrTitlePanel.ResumeLayout(false);
            this.pfrTitlePanel.PerformLayout();
            this.pfrLayoutPanel.ResumeLayout(false);
            this.pfrLayoutPanel.PerformLayout();
            this.regNumberLayoutPanel.ResumeLayout(false);
            this.regNumberLayoutPanel.PerformLayout();
            this.upfrLabelsPanel.ResumeLayout(false);
            this.upfrLabelsPanel.PerformLayout();
            this.fssLayoutPanel.ResumeLayout(false);
            this.fssLayoutPanel.PerformLayout();
            this.fssRegnumPanel.ResumeLayout(false);
            this.fssLabelsPanel.ResumeLayout(false);
            this.fssLabelsPanel.PerformLayout();
            this.statTitlePanel.ResumeLayout(false);
            this.statTitlePanel.PerformLayout();
            this.statTableLayoutPanel.ResumeLayout(false);
            this.statTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private SelectCertificateControl pfrChiefSelectCertificateControl;
        private SelectCertificateControl selectCertificateControl;
        private HelpRunner regnumHelpRunner;
        private Label warrantLabel;
        private Label accountCertificateLabel;
        private TableLayoutPanel pfrLayoutPanel;
        private TableLayoutPanel fssLayoutPanel;
        private Panel backPanel;
        private TableLayoutPanel layoutPanel;
        private Label fnsTitleLabel;
        private TableLayoutPanel fnsLayoutPanel;
        private Label chooseWarrantLabel;
        private Label warrantErrorLabel;
        private Label separator1Label;
        private Label separator2Label;
        private Label pfrTitleLabel;
        private Label pfrCertificateErrorLabel;
        private FlowLayoutPanel regNumberLayoutPanel;
        private DigitalCellTextBox mtbRegNumber;
        private DigitalCellTextBox mtbRegNumber2;
        private Label regnumberErrorLabel;
        private Label upfrErrorLabel;
        private FlowLayoutPanel pfrTitlePanel;
        private Label pfrTitleWarningLabel;
        private Label organizationNameLabel;
        private TextBox innKppTextBox;
        private Button saveButton;
        private Button closeButton;
        private TableLayoutPanel tableLayoutPanel1;
        private WarrantOpionsComobox warrantComboBox;
        private FlowLayoutPanel warrantFlowLayoutPanel;
        private LinkLabel showWarrantLinkLabel;
        private Button changeWarrantButton;
        private LinkLabel createWarrantLinkLabel;
        private CueComboBox cbUpfrCode;
        private FlowLayoutPanel upfrLabelsPanel;
        private Label upfrWarningLabel;
        private Label fssTitleLabel;
        private Label fssCertLabel;
        private SelectCertificateControl fssSelectCertificateControl;
        private FlowLayoutPanel fssRegnumPanel;
        private DigitalCellTextBox fssRegnumCellTextBox;
        private Label fssRegnumErrorLabel;
        private Label fssCertificateErrorLabel;
        private FlowLayoutPanel fssLabelsPanel;
        private Label fssRegnumWarningLabel;
        private Label fssRegnumMismatchErrorLabel;
        private TableLayoutPanel statTableLayoutPanel;
        private SelectCertificateControl statCertificateControl;
        private DigitalCellTextBox okpoDigitalCellTextBox;
        private Label separatorLabel3;
        private DigitalCellTextBox statInspectionDigitalCellTextBox;
        private FlowLayoutPanel statTitlePanel;
        private Label statTitleLabel;
        private LinkLabel fillStatRequisitesLabel;
        private LinkLabel fillEdokConnectionStatementLable;
        private Panel bottomPanel;
        private Label sfrSignCertLabel;
        private SelectCertificateControl sfrSignCertSelectCertificateControl;
        private Label sfrCertificateErrorLabel;
        private ToolTip toolTip;
    }
}
