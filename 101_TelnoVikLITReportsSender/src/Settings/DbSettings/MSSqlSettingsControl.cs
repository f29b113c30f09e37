/*
 * Edits the Microsoft SQL Server connection settings. Init fills the text boxes and the auth
 * combobox from a DbSetting, decoding the password, and GetDbSettingsFromUI builds a new DbSetting
 * back from them, encoding it again. Every text edit and every auth change reruns the validation
 * rules for the affected control and raises StateChanged with the result; the handler here only
 * toggles the open button. The open button passes the current settings to a database-name picker
 * and copies the chosen name back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Tools.DBSettings.Factories;
using TelnoVik.LIT.KELite.Tools.DBSettings.Services;
using TelnoVik.LIT.KELite.Tools.DbService;
using TelnoVik.LIT.KELite.Tools.Security;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Settings.DbSettings.SelectDbName;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings
{
    public class MSSqlSettingsControl : UserControl, IMSSqlSettingsControl
    {
        private readonly ErrorProviderDecorator errorProviderDecorator;
        private readonly IMSSqlDBDetector msSqlDBDetector;
        private readonly IDBPasswordService dbPasswordService;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel;
        private Label dataSourceLabel;
        private TextBox dataSourceTextBox;
        private Label userLabel;
        private TextBox userTextBox;
        private Label authTypeLabel;
        private AuthTypeCombobox authTypeComboBox;
        private Label dbNameLabel;
        private TextBox dbNameTextBox;
        private ErrorProvider errorProvider;
        private Button openButton;
        private TextBox passwordTextBox;
        private Label passwordLabel;

        /// <summary>
        /// InitializeComponent must run first, since it creates errorProvider and the boxes that
        /// the decorator and rules refer to. The password service is created before Init because
        /// Init needs it to decode. OnStateChanged is subscribed last, so the text changes Init
        /// makes reach the rules but not the open button.
        /// </summary>
        public MSSqlSettingsControl()
        {
            InitializeComponent();
            errorProviderDecorator = new ErrorProviderDecorator(errorProvider);
            msSqlDBDetector = new MSSqlDBDetector();
            InitErrorProvider();
            dbPasswordService = new DBPasswordService(new PasswordStoreService());
            Init(new DbSettingFactory(ApplicationLocation.DataDefaultLocation).CreateMsSqlDbSettingFor(ServerType));
            StateChanged += OnStateChanged;
        }

        public ServerTypes ServerType => ServerTypes.MsSql;

        public string Description => "Microsoft SQL Server";

        public void Init(DbSetting dbSetting)
        {
            dataSourceTextBox.Text = dbSetting.DataSource;
            dbNameTextBox.Text = dbSetting.Database;
            // If this changes the selection, comboBoxAuth_SelectedIndexChanged enables or disables
            // the user and password boxes to match.
            authTypeComboBox.SelectLastItemBy(dbSetting.IntegratedSecurity ? AuthType.Integrated : AuthType.Sql);
            userTextBox.Text = dbSetting.UserId;
            passwordTextBox.Text = dbPasswordService.Decode(dbSetting.EncodedPassword);
        }

        public DbSetting GetDbSettingsFromUI()
        {
            // The password leaves encoded. User and password text are kept even under integrated
            // auth, where those boxes are disabled.
            return new DbSetting
                       {
                           ServerType = ServerType,
                           DataSource = dataSourceTextBox.Text,
                           Database = dbNameTextBox.Text,
                           IntegratedSecurity = authTypeComboBox.GetFirstValueForSelectedItem() == AuthType.Integrated,
                           UserId = userTextBox.Text,
                           EncodedPassword = dbPasswordService.Encode(passwordTextBox.Text)
                       };
        }

        public bool IsOK => errorProviderDecorator.IsOK();

        public Control Control => this;

        public event Action<bool> StateChanged = b => { };

        private void OnStateChanged(bool state)
        {
            // Ignores the validation result passed in: the button is enabled only for a non-blank
            // server name, so "  " trims to empty and disables it.
            openButton.Enabled = !string.IsNullOrEmpty(dataSourceTextBox.Text.Trim());
        }

        private void Changed(object sender, EventArgs e)
        {
            CheckControlRule((Control)sender);
        }

        private void InitErrorProvider()
        {
            // Each condition returns true when the input is invalid, and its message is then shown
            // for that control. User and password are required only under SQL auth while their
            // boxes are enabled, so integrated auth passes with both empty. IsSystemDB rejects
            // names it detects as system databases.
            errorProviderDecorator.AddRule(dataSourceTextBox, () => string.IsNullOrEmpty(dataSourceTextBox.Text.Trim()), "Укажите путь к БД в формате server\\instance");
            errorProviderDecorator.AddRule(openButton, dbNameTextBox, () => string.IsNullOrEmpty(dbNameTextBox.Text), "Укажите название БД");
            errorProviderDecorator.AddRule(openButton, dbNameTextBox, () => msSqlDBDetector.IsSystemDB(dbNameTextBox.Text), "Укажите другое имя");

            errorProviderDecorator.AddRule(userTextBox, () => SelectedAuthType == AuthType.Sql && userTextBox.Enabled && string.IsNullOrEmpty(userTextBox.Text), "Укажите имя пользователя");
            errorProviderDecorator.AddRule(passwordTextBox, () => SelectedAuthType == AuthType.Sql && passwordTextBox.Enabled && string.IsNullOrEmpty(passwordTextBox.Text), "Укажите пароль пользователя");
        }

        private void comboBoxAuth_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both boxes are rechecked here because switching the auth type can add or clear their
            // errors without any text change.
            userTextBox.Enabled = passwordTextBox.Enabled = SelectedAuthType == AuthType.Sql;
            CheckControlRule(userTextBox);
            CheckControlRule(passwordTextBox);
        }

        private void CheckControlRule(Control control)
        {
            errorProviderDecorator.CheckRules(control);
            // Raised on every check, even when the result has not changed.
            StateChanged(errorProviderDecorator.IsOK());
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            // Uses the settings as currently typed, not as last saved. A null result means no name
            // was chosen, and the box keeps its text.
            var selectDbNameController = new SelectDbNameController(new KELiteDbInfosProvider(GetDbSettingsFromUI(), msSqlDBDetector, dbPasswordService));
            var dbName = selectDbNameController.GetSelectedDbName(this);
            if (dbName != null)
                dbNameTextBox.Text = dbName;
        }

        private AuthType SelectedAuthType => authTypeComboBox.GetFirstValueForSelectedItem();

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            tableLayoutPanel = new TableLayoutPanel();
            dataSourceTextBox = new TextBox();
            dataSourceLabel = new Label();
            userLabel = new Label();
            userTextBox = new TextBox();
            authTypeLabel = new Label();
            dbNameLabel = new Label();
            dbNameTextBox = new TextBox();
            openButton = new Button();
            errorProvider = new ErrorProvider(components);
            passwordLabel = new Label();
            passwordTextBox = new TextBox();
            authTypeComboBox = new AuthTypeCombobox();
            tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.ColumnCount = 5;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 126F));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 93F));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 46F));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel.Controls.Add(passwordTextBox, 1, 4);
            tableLayoutPanel.Controls.Add(passwordLabel, 0, 4);
            tableLayoutPanel.Controls.Add(dataSourceTextBox, 1, 0);
            tableLayoutPanel.Controls.Add(dataSourceLabel, 0, 0);
            tableLayoutPanel.Controls.Add(userLabel, 0, 3);
            tableLayoutPanel.Controls.Add(userTextBox, 1, 3);
            tableLayoutPanel.Controls.Add(authTypeLabel, 0, 2);
            tableLayoutPanel.Controls.Add(authTypeComboBox, 1, 2);
            tableLayoutPanel.Controls.Add(dbNameLabel, 0, 1);
            tableLayoutPanel.Controls.Add(dbNameTextBox, 1, 1);
            tableLayoutPanel.Controls.Add(openButton, 3, 1);
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.Location = new Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 5;
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.Size = new Size(386, 136);
            tableLayoutPanel.TabIndex = 21;
            // 
            // dataSourceTextBox
            // 
            dataSourceTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel.SetColumnSpan(dataSourceTextBox, 3);
            dataSourceTextBox.Location = new Point(129, 10);
            dataSourceTextBox.Margin = new Padding(3, 10, 3, 3);
            dataSourceTextBox.Name = "dataSourceTextBox";
            dataSourceTextBox.Size = new Size(171, 20);
            dataSourceTextBox.TabIndex = 0;
            dataSourceTextBox.TextChanged += Changed;
            // 
            // dataSourceLabel
            // 
            dataSourceLabel.AutoSize = true;
            dataSourceLabel.FlatStyle = FlatStyle.System;
            dataSourceLabel.Location = new Point(10, 10);
            dataSourceLabel.Margin = new Padding(10, 10, 3, 0);
            dataSourceLabel.Name = "dataSourceLabel";
            dataSourceLabel.Size = new Size(77, 13);
            dataSourceLabel.TabIndex = 10;
            dataSourceLabel.Text = "Имя сервера:";
            // 
            // userLabel
            // 
            userLabel.AutoSize = true;
            userLabel.FlatStyle = FlatStyle.System;
            userLabel.Location = new Point(40, 91);
            userLabel.Margin = new Padding(40, 5, 3, 0);
            userLabel.Name = "userLabel";
            userLabel.Size = new Size(83, 13);
            userLabel.TabIndex = 19;
            userLabel.Text = "Пользователь:";
            // 
            // userTextBox
            // 
            userTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            userTextBox.Location = new Point(129, 89);
            userTextBox.Name = "userTextBox";
            userTextBox.Size = new Size(87, 20);
            userTextBox.TabIndex = 3;
            userTextBox.TextChanged += Changed;
            // 
            // authTypeLabel
            // 
            authTypeLabel.AutoSize = true;
            authTypeLabel.FlatStyle = FlatStyle.System;
            authTypeLabel.Location = new Point(10, 64);
            authTypeLabel.Margin = new Padding(10, 5, 3, 0);
            authTypeLabel.Name = "authTypeLabel";
            authTypeLabel.Size = new Size(113, 13);
            authTypeLabel.TabIndex = 21;
            authTypeLabel.Text = "Тип аутентификации:";
            // 
            // dbNameLabel
            // 
            dbNameLabel.AutoSize = true;
            dbNameLabel.FlatStyle = FlatStyle.System;
            dbNameLabel.Location = new Point(10, 38);
            dbNameLabel.Margin = new Padding(10, 5, 3, 0);
            dbNameLabel.Name = "dbNameLabel";
            dbNameLabel.Size = new Size(101, 13);
            dbNameLabel.TabIndex = 23;
            dbNameLabel.Text = "Имя базы данных:";
            // 
            // dbNameTextBox
            // 
            dbNameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel.SetColumnSpan(dbNameTextBox, 2);
            dbNameTextBox.Location = new Point(129, 36);
            dbNameTextBox.Name = "dbNameTextBox";
            dbNameTextBox.Size = new Size(133, 20);
            dbNameTextBox.TabIndex = 1;
            dbNameTextBox.TextChanged += Changed;
            // 
            // openButton
            // 
            openButton.Location = new Point(268, 36);
            openButton.Name = "openButton";
            openButton.Size = new Size(32, 20);
            openButton.TabIndex = 24;
            openButton.Text = "...";
            openButton.UseVisualStyleBackColor = true;
            openButton.Click += buttonOpen_Click;
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // passwordLabel
            // 
            passwordLabel.AutoSize = true;
            passwordLabel.FlatStyle = FlatStyle.System;
            passwordLabel.Location = new Point(40, 117);
            passwordLabel.Margin = new Padding(40, 5, 3, 0);
            passwordLabel.Name = "passwordLabel";
            passwordLabel.Size = new Size(48, 13);
            passwordLabel.TabIndex = 18;
            passwordLabel.Text = "Пароль:";
            // 
            // passwordTextBox
            // 
            passwordTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            passwordTextBox.Location = new Point(129, 115);
            passwordTextBox.Name = "passwordTextBox";
            passwordTextBox.PasswordChar = '*';
            passwordTextBox.Size = new Size(87, 20);
            passwordTextBox.TabIndex = 4;
            passwordTextBox.TextChanged += Changed;
            // 
            // authTypeComboBox
            // 
            tableLayoutPanel.SetColumnSpan(authTypeComboBox, 3);
            authTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            authTypeComboBox.FormattingEnabled = true;
            authTypeComboBox.Location = new Point(129, 62);
            authTypeComboBox.Name = "authTypeComboBox";
            authTypeComboBox.Size = new Size(171, 21);
            authTypeComboBox.TabIndex = 2;
            authTypeComboBox.SelectedIndexChanged += comboBoxAuth_SelectedIndexChanged;
            // 
            // MSSqlSettingsControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel);
            Name = "MSSqlSettingsControl";
            Size = new Size(386, 136);
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
        }
    }
}
