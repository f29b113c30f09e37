/*
 * Runs a dialog that adds or edits an account from three inputs: a certificate, a server address
 * and an optional four-digit code. The server address is picked from a comma-separated list in
 * local settings or typed in, and the code field is enabled only while its checkbox is ticked. The
 * constructor fills the server list, help links and empty fields, then wires the certificate
 * control and the validation rules held in customErrorProvider. Rules are rechecked as values
 * change or fields lose focus, and all of them are checked again on save. Saving passes the form,
 * the earlier account and the new values to the controller.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;
using KE.API.KEService;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;
using TelnoVik.LIT.KELite.Tools.LocalInformation;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.TextBoxes;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    public class AddAccountForm : AddAccountFormBase, IAddAccountForm
    {
        public AddAccountForm(IAddAccountController controller)
        {
            this.controller = controller;
            InitializeComponent();
            // The designer fills these error labels with placeholder text, so they are blanked
            // until a rule reports an error.
            labelServer.Text = labelMriCode.Text = labelCert.Text = "";
            //Добавляем серверы в выпадающий список.
            InitServersList();
            InitHelp();
            // Init(null) must come before selectCertificateControl is assigned only because a null
            // account never touches the Certificate property, which reads that field.
            Init(null);
            selectCertificateControl = selectCertificateMultilineControl.SelectCertificateControl;
            // This handler recomputes innKpp, and it is subscribed before the validation handler
            // added in InitErrorProvider.
            selectCertificateControl.CertificateChanged += SelectCertificateControl_Changed;
            selectCertificateControl.CanClearCertificate = false;
            InitErrorProvider();
        }

        /// <summary>
        /// Can be called again after construction to switch the form to edit mode; the stored
        /// account is handed back to the controller on save.
        /// </summary>
        public void Init(AccountPresentation accountBefore)
        {
            this.accountBefore = accountBefore;
            InitAccountParams(accountBefore);
        }

        private void InitErrorProvider()
        {
            // Clearing the certificate runs only the change-type checks, while choosing one runs
            // the full check for that control.
            selectCertificateControl.CertificateChanged += certificate =>
                {
                    if (certificate == null)
                        OnControlValue_Changed(selectCertificateControl, EventArgs.Empty);
                    else
                        OnControlValue_Entered(selectCertificateControl, EventArgs.Empty);
                };
            regionListControl.TextChanged += OnControlValue_Changed;
            regionListControl.Leave += OnControlValue_Entered;

            checkBoxMriCode.CheckedChanged += OnControlValue_Changed;
            textBoxMriCode.TextChanged += OnControlValue_Changed;
            // Focus-loss validation is skipped when focus moves to the checkbox, so unticking it
            // does not first show a missing-code error.
            textBoxMriCode.Leave += (sender, args) => { if (ActiveControl != checkBoxMriCode) OnControlValue_Entered(sender, args); };

            customErrorProvider.AddRule(selectCertificateControl, () => CheckControlIsEmpty(selectCertificateMultilineControl, () => Certificate == null), "Не выбран сертификат", labelCert);
            // Relies on innKpp, which SelectCertificateControl_Changed sets from the chosen
            // certificate.
            customErrorProvider.AddRule(selectCertificateControl, () => (Certificate != null) && (innKpp == null), invalidCertificateErrorMessage, labelCert);
            // Only this rule is passed ValidationType.Change, so an empty server address is also
            // reported by the change-time checks in OnControlValue_Changed.
            customErrorProvider.AddRule(regionListControl, () => CheckControlIsEmpty(regionListControl, () => string.IsNullOrEmpty(ServerName)), "Не заполнен адрес сервера", labelServer, ValidationType.Change);
            customErrorProvider.AddRule(regionListControl, () => !string.IsNullOrEmpty(ServerName) && !new KEServiceUrl().IsValid(ServerName), "Недопустимый адрес сервера", labelServer);
            // Both code rules apply only while the text box is enabled, which follows the
            // checkbox.
            customErrorProvider.AddRule(new Control[] {textBoxMriCode, checkBoxMriCode}, () => textBoxMriCode.Enabled && (textBoxMriCode.Text == ""), "Не заполнен код МРИ", labelMriCode);
            customErrorProvider.AddRule(new Control[] {textBoxMriCode, checkBoxMriCode}, () => textBoxMriCode.Enabled && (textBoxMriCode.MaskIsCompleted == false), "Код МРИ должен содержать 4 цифры", labelMriCode);
        }

        /// <summary>
        /// Suppresses the empty error while the user is still in the field. For example, focused
        /// and empty gives false, and unfocused and empty gives true.
        /// </summary>
        private bool CheckControlIsEmpty(Control control, Func<bool> isEmpty)
        {
            var empty = isEmpty();
            if (control == ActiveControl && empty)
                return false;
            return empty;
        }

        private void OnControlValue_Changed(object sender, EventArgs args)
        {
            customErrorProvider.CheckRulesIsOK((Control)sender, ValidationType.Change);
        }

        private void OnControlValue_Entered(object sender, EventArgs args)
        {
            // Leaving a field by focusing Cancel shows no errors.
            if (ActiveControl != CancelButton)
                customErrorProvider.CheckRules((Control)sender);
        }

        // Пытается заполнить поля формы параметрами accountPresentation: сертификатом, адресом сервера и кодом МРИ. Если accountPresentation == null, 
        // то есть мы создаем нового пользователя, то заполнения не происходит.
        private void InitAccountParams([CanBeNull] AccountPresentation accountPresentation)
        {
            string mriCode = null;
            if (accountPresentation == null)
                Text = newAccountTitle;
            else
            {
                Text = editAccountTitle;
                Certificate = accountPresentation.Certificate;
                ServerName = accountPresentation.ServerName;
                mriCode = accountPresentation.MriCode;
            }
            
            // Null and empty codes both mean no code, so the box stays unticked and the text box
            // disabled.
            checkBoxMriCode.Checked = !string.IsNullOrEmpty(mriCode);            
            textBoxMriCode.Enabled = !string.IsNullOrEmpty(mriCode);
            textBoxMriCode.Text = mriCode ?? "";
        }

        private void InitHelp()
        {
            regionHelpRunner.HelpLink = HelpTopics.FAQ_WhatIsServerName;
            certificateHelpRunner.HelpLink = HelpTopics.FAQ_WhatCertToChoose;
            helpRunnerMriCode.HelpLink = HelpTopics.FAQ_WhatIsMRI;
        }

        // Заполняет выпадающий список доступными серверами.
        private void InitServersList()
        {
            regionListControl.Items.Clear();
            var settingsProvider = new LocalInformationProvider();
            var settingsEntity = settingsProvider.Settings;
            // Items are neither trimmed nor filtered, so "a, b" keeps the leading space and "a,,b"
            // adds an empty entry.
            var regions = settingsEntity.ServerAddresses.Split(new[] {','});
            regionListControl.Items.AddRange(regions);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // If any rule fails, the dialog stays open with its error labels shown.
            if (!customErrorProvider.CheckRules())
                return;
            // An unticked checkbox sends a null code whatever the text box holds.
            var mriCode = checkBoxMriCode.Checked ? textBoxMriCode.Text : null;
            var description = new CreateOrUpdateAccountParametersFromConfigurator(ServerName, Certificate, mriCode);
            // The result callback does nothing here.
            controller.CreateOrUpdateAccount(this, accountBefore, description, result => { });
        }

        private void SelectCertificateControl_Changed(Certificate certificate)
        {
            // Clearing the certificate leaves the old innKpp in place, but the
            // unusable-certificate rule also requires a certificate, so it cannot fire.
            if (Certificate != null)
                innKpp = new CertificateHelper().FindInnKpp(Certificate);
        }

        private void checkBoxMriEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxMriCode.Checked)
            {
                textBoxMriCode.Enabled = true;
                textBoxMriCode.Focus();
            }
            else
            {
                // Clearing the text means a code that was unticked is not kept if the box is
                // ticked again.
                textBoxMriCode.Enabled = false;
                textBoxMriCode.Text = "";
            }
        }

        /// <summary>
        /// Reads the combo box text, so a typed address counts as well as one picked from the list.
        /// </summary>
        private string ServerName
        {
            get { return regionListControl.Text; }
            set { regionListControl.Text = value; }
        }

        private Certificate Certificate
        {
            get { return selectCertificateControl.Certificate; }
            set { selectCertificateControl.Certificate = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.parametersPanel = new System.Windows.Forms.TableLayoutPanel();
            this.regionHelpRunner = new TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls.HelpRunner();
            this.certificateHelpRunner = new TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls.HelpRunner();
            this.regionLabel = new System.Windows.Forms.Label();
            this.regionListControl = new TelnoVik.LIT.ReportsSender.Gui.CueComboBox();
            this.certificateLabel = new System.Windows.Forms.Label();
            this.selectCertificateMultilineControl = new TelnoVik.LIT.ReportsSender.Gui.SelectCertificateMultilineControl();
            this.textBoxMriCode = new TelnoVik.LIT.ReportsSender.Gui.TextBoxes.DigitalCellTextBox();
            this.helpRunnerMriCode = new TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls.HelpRunner();
            this.checkBoxMriCode = new System.Windows.Forms.CheckBox();
            this.labelCert = new System.Windows.Forms.Label();
            this.labelMriCode = new System.Windows.Forms.Label();
            this.labelServer = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.parametersPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // parametersPanel
            // 
            this.parametersPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.parametersPanel.BackColor = System.Drawing.SystemColors.Window;
            this.parametersPanel.ColumnCount = 4;
            this.parametersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 88F));
            this.parametersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.parametersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.parametersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.parametersPanel.Controls.Add(this.regionHelpRunner, 1, 4);
            this.parametersPanel.Controls.Add(this.certificateHelpRunner, 1, 2);
            this.parametersPanel.Controls.Add(this.regionLabel, 0, 4);
            this.parametersPanel.Controls.Add(this.regionListControl, 2, 4);
            this.parametersPanel.Controls.Add(this.certificateLabel, 0, 2);
            this.parametersPanel.Controls.Add(this.selectCertificateMultilineControl, 2, 2);
            this.parametersPanel.Controls.Add(this.textBoxMriCode, 2, 6);
            this.parametersPanel.Controls.Add(this.helpRunnerMriCode, 1, 6);
            this.parametersPanel.Controls.Add(this.checkBoxMriCode, 0, 6);
            this.parametersPanel.Controls.Add(this.labelCert, 2, 3);
            this.parametersPanel.Controls.Add(this.labelMriCode, 2, 7);
            this.parametersPanel.Controls.Add(this.labelServer, 2, 5);
            this.parametersPanel.Controls.Add(this.label1, 3, 6);
            this.parametersPanel.Location = new System.Drawing.Point(-1, 2);
            this.parametersPanel.Name = "parametersPanel";
            this.parametersPanel.RowCount = 8;
            this.parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.parametersPanel.Size = new System.Drawing.Size(625, 185);
            this.parametersPanel.TabIndex = 0;
            // 
            // regionHelpRunner
            // 
            this.regionHelpRunner.AutoSize = true;
            this.regionHelpRunner.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.regionHelpRunner.HelpLink = null;
            this.regionHelpRunner.Location = new System.Drawing.Point(88, 65);
            this.regionHelpRunner.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.regionHelpRunner.Name = "regionHelpRunner";
            this.regionHelpRunner.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.regionHelpRunner.Size = new System.Drawing.Size(11, 14);
            this.regionHelpRunner.TabIndex = 0;
            this.regionHelpRunner.TabStop = false;
            // 
            // certificateHelpRunner
            // 
            this.certificateHelpRunner.AutoSize = true;
            this.certificateHelpRunner.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.certificateHelpRunner.HelpLink = null;
            this.certificateHelpRunner.Location = new System.Drawing.Point(88, 20);
            this.certificateHelpRunner.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.certificateHelpRunner.Name = "certificateHelpRunner";
            this.certificateHelpRunner.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.certificateHelpRunner.Size = new System.Drawing.Size(11, 18);
            this.certificateHelpRunner.TabIndex = 0;
            this.certificateHelpRunner.TabStop = false;
            // 
            // regionLabel
            // 
            this.regionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.regionLabel.AutoSize = true;
            this.regionLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.regionLabel.Location = new System.Drawing.Point(41, 67);
            this.regionLabel.Margin = new System.Windows.Forms.Padding(0, 5, 0, 3);
            this.regionLabel.Name = "regionLabel";
            this.regionLabel.Size = new System.Drawing.Size(47, 19);
            this.regionLabel.TabIndex = 0;
            this.regionLabel.Text = "Сервер:";
            // 
            // regionListControl
            // 
            this.regionListControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.parametersPanel.SetColumnSpan(this.regionListControl, 2);
            this.regionListControl.FormattingEnabled = true;
            this.regionListControl.Location = new System.Drawing.Point(111, 65);
            this.regionListControl.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.regionListControl.Name = "regionListControl";
            this.regionListControl.Size = new System.Drawing.Size(499, 21);
            this.regionListControl.TabIndex = 1;
            this.regionListControl.CueText = "Выберите или введите адрес сервера";
            // 
            // certificateLabel
            // 
            this.certificateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.certificateLabel.AutoSize = true;
            this.certificateLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.certificateLabel.Location = new System.Drawing.Point(17, 20);
            this.certificateLabel.Margin = new System.Windows.Forms.Padding(0);
            this.certificateLabel.Name = "certificateLabel";
            this.certificateLabel.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
            this.certificateLabel.Size = new System.Drawing.Size(71, 26);
            this.certificateLabel.TabIndex = 0;
            this.certificateLabel.Text = "Сертификат:";
            this.certificateLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // selectCertificateMultilineControl
            // 
            this.selectCertificateMultilineControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.selectCertificateMultilineControl.AutoSize = true;
            this.parametersPanel.SetColumnSpan(this.selectCertificateMultilineControl, 2);
            this.selectCertificateMultilineControl.Location = new System.Drawing.Point(108, 20);
            this.selectCertificateMultilineControl.Margin = new System.Windows.Forms.Padding(0, 0, 20, 0);
            this.selectCertificateMultilineControl.Name = "selectCertificateMultilineControl";
            this.selectCertificateMultilineControl.Size = new System.Drawing.Size(498, 26);
            this.selectCertificateMultilineControl.TabIndex = 0;
            // 
            // textBoxMriCode
            // 
            this.textBoxMriCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMriCode.CellMask = "####";
            this.textBoxMriCode.Location = new System.Drawing.Point(111, 108);
            this.textBoxMriCode.Name = "textBoxMriCode";
            this.textBoxMriCode.Size = new System.Drawing.Size(76, 20);
            this.textBoxMriCode.TabIndex = 3;
            // 
            // helpRunnerMriCode
            // 
            this.helpRunnerMriCode.AutoSize = true;
            this.helpRunnerMriCode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.helpRunnerMriCode.HelpLink = null;
            this.helpRunnerMriCode.Location = new System.Drawing.Point(88, 108);
            this.helpRunnerMriCode.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.helpRunnerMriCode.Name = "helpRunnerMriCode";
            this.helpRunnerMriCode.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.helpRunnerMriCode.Size = new System.Drawing.Size(11, 14);
            this.helpRunnerMriCode.TabIndex = 6;
            this.helpRunnerMriCode.TabStop = false;
            // 
            // checkBoxMriCode
            // 
            this.checkBoxMriCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxMriCode.AutoSize = true;
            this.checkBoxMriCode.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxMriCode.Location = new System.Drawing.Point(13, 108);
            this.checkBoxMriCode.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.checkBoxMriCode.Name = "checkBoxMriCode";
            this.checkBoxMriCode.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.checkBoxMriCode.Size = new System.Drawing.Size(75, 19);
            this.checkBoxMriCode.TabIndex = 2;
            this.checkBoxMriCode.Text = "Код МРИ:";
            this.checkBoxMriCode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxMriCode.UseVisualStyleBackColor = true;
            this.checkBoxMriCode.CheckedChanged += new System.EventHandler(this.checkBoxMriEnabled_CheckedChanged);
            // 
            // labelCert
            // 
            this.labelCert.AutoSize = true;
            this.parametersPanel.SetColumnSpan(this.labelCert, 2);
            this.labelCert.ForeColor = System.Drawing.Color.Red;
            this.labelCert.Location = new System.Drawing.Point(111, 46);
            this.labelCert.Name = "labelCert";
            this.labelCert.Size = new System.Drawing.Size(48, 13);
            this.labelCert.TabIndex = 7;
            this.labelCert.Text = "labelCert";
            // 
            // labelMriCode
            // 
            this.labelMriCode.AutoSize = true;
            this.parametersPanel.SetColumnSpan(this.labelMriCode, 2);
            this.labelMriCode.ForeColor = System.Drawing.Color.Red;
            this.labelMriCode.Location = new System.Drawing.Point(111, 131);
            this.labelMriCode.Name = "labelMriCode";
            this.labelMriCode.Size = new System.Drawing.Size(68, 13);
            this.labelMriCode.TabIndex = 9;
            this.labelMriCode.Text = "labelMriCode";
            // 
            // labelServer
            // 
            this.labelServer.AutoSize = true;
            this.parametersPanel.SetColumnSpan(this.labelServer, 2);
            this.labelServer.ForeColor = System.Drawing.Color.Red;
            this.labelServer.Location = new System.Drawing.Point(111, 89);
            this.labelServer.Name = "labelServer";
            this.labelServer.Size = new System.Drawing.Size(60, 13);
            this.labelServer.TabIndex = 8;
            this.labelServer.Text = "labelServer";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label1.Location = new System.Drawing.Point(193, 110);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(265, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Заполняется крупнейшими налогоплательщиками";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(528, 196);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 26);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Отменить";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Location = new System.Drawing.Point(442, 196);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(80, 26);
            this.saveButton.TabIndex = 1;
            this.saveButton.Text = "Сохранить";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // AddAccountForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(622, 231);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.parametersPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 210);
            this.Name = "AddAccountForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Добавление пользователя";
            this.parametersPanel.ResumeLayout(false);
            this.parametersPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The IForm members forward to the matching Form members, so the controller can drive the
        /// dialog through the interface.
        /// </summary>
        event CancelEventHandler IForm.Closing
        {
            add { Closing += value; }
            remove { Closing -= value; }
        }

        void IForm.Activate()
        {
            Activate();
        }

        void IForm.Close()
        {
            Close();
        }

        DialogResult IForm.ShowDialog(IWin32Window parent)
        {
            return ShowDialog(parent);
        }

        bool IForm.Visible { get { return Visible; } }

        private readonly IAddAccountController controller;
        /// <summary>
        /// Null when adding a new account.
        /// </summary>
        private AccountPresentation accountBefore;
        /// <summary>
        /// Cached result of FindInnKpp for the current certificate, read by validation.
        /// </summary>
        private InnKpp innKpp;
        /// <summary>
        /// Taken from the multiline control in the constructor, so it is null until then.
        /// </summary>
        private readonly SelectCertificateControl selectCertificateControl;
        private readonly CustomErrorProvider customErrorProvider = new CustomErrorProvider();
        private IContainer components;

        private TableLayoutPanel parametersPanel;
        private Label certificateLabel;
        private HelpRunner certificateHelpRunner;
        private Label regionLabel;
        private CueComboBox regionListControl;
        private HelpRunner regionHelpRunner;
        private Button cancelButton;
        private Button saveButton;
        private SelectCertificateMultilineControl selectCertificateMultilineControl;
        private CheckBox checkBoxMriCode;
        private DigitalCellTextBox textBoxMriCode;
        private HelpRunner helpRunnerMriCode;
        private Label labelCert;
        private Label labelMriCode;
        private Label labelServer;
        private Label label1;
        /// <summary>
        /// Window titles chosen by InitAccountParams for add and edit mode.
        /// </summary>
        private const string newAccountTitle = "Добавление пользователя";
        private const string editAccountTitle = "Редактирование пользователя";
        private const string invalidCertificateErrorMessage = "Сертификат нельзя использовать для доступа к системе «Контур-Экстерн»";
    }
}
