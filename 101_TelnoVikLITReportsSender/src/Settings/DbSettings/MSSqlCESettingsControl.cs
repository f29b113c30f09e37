/*
 * Settings editor for a SQL Server Compact database, made up of a database file path and a
 * password. Validation rules on the two text boxes are checked on every text change, and the
 * overall result is raised through StateChanged, so a host can enable or disable saving. Values
 * loaded through Init have their password decoded, and GetDbSettingsFromUI encodes it again. The
 * file picker starts in the directory of the typed file, or else in the default database location.
 */
using System;
using System.ComponentModel;
using System.Security.AccessControl;
using System.Windows.Forms;

using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Tools.DBSettings.Factories;
using TelnoVik.LIT.KELite.Tools.DBSettings.Services;
using TelnoVik.LIT.KELite.Tools.DbService;
using TelnoVik.LIT.KELite.Tools.Security;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings
{
    public class MSSqlCESettingsControl : UserControl, IMSSqlSettingsControl
    {
        public MSSqlCESettingsControl()
        {
            InitializeComponent();
            errorProviderDecorator = new ErrorProviderDecorator(errorProvider);
            InitErrorProvider();
            dbPasswordService = new DBPasswordService(new PasswordStoreService());
            // Runs last because setting the text boxes fires Changed and Init decodes the
            // password. Both the error decorator and the password service must exist by this
            // point.
            Init(new DbSettingFactory(ApplicationLocation.DataDefaultLocation).CreateMsSqlDbSettingFor(ServerType));
        }

        public ServerTypes ServerType
        {
            get { return ServerTypes.MsSqlce; }
        }

        public string Description
        {
            get { return "Microsoft SQL Compact Edition"; }
        }

        /// <summary>
        /// The empty handler lets StateChanged be raised with no subscribers without a null check.
        /// </summary>
        public event Action<bool> StateChanged = (b) => { };

        public void Init(DbSetting dbSetting)
        {
            dbFileTextBox.Text = dbSetting.DataSource;
            passwordTextBox.Text = dbPasswordService.Decode(dbSetting.EncodedPassword);
        }

        /// <summary>
        /// Builds a fresh DbSetting from the current text on each call, storing the password only
        /// in encoded form.
        /// </summary>
        public DbSetting GetDbSettingsFromUI()
        {
            return new DbSetting
                {
                    ServerType = ServerType,
                    DataSource = dbFileTextBox.Text,
                    EncodedPassword = dbPasswordService.Encode(passwordTextBox.Text)
                };
        }

        public bool IsOK
        {
            get { return errorProviderDecorator.IsOK(); }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// The file box gets four rules: path not empty, path valid, extension sdf, and directory
        /// exists. The password box gets one rule, not empty. The extension is lower-cased before
        /// comparison, so a name ending in SDF also passes.
        /// </summary>
        private void InitErrorProvider()
        {
            errorProviderDecorator.AddRule(buttonOpen,
                                           dbFileTextBox,
                                           () => string.IsNullOrEmpty(dbFileTextBox.Text),
                                           "Укажите файл для базы данных");
            errorProviderDecorator.AddRule(buttonOpen,
                                           dbFileTextBox,
                                           () => !IsValidPath(dbFileTextBox.Text),
                                           "Недопустимый путь к файлу базы данных");
            errorProviderDecorator.AddRule(buttonOpen,
                                           dbFileTextBox,
                                           () => new File(dbFileTextBox.Text).Extension.ToLower() != "sdf",
                                           "Файл должен иметь расширение sdf");
            errorProviderDecorator.AddRule(buttonOpen,
                                           new[]
                                               {
                                                   dbFileTextBox, dbFileTextBox
                                               },
                                           () => !new File(dbFileTextBox.Text).Directory.Exists,
                                           "Директория не существует");

            errorProviderDecorator.AddRule(passwordTextBox,
                                           () => string.IsNullOrEmpty(passwordTextBox.Text),
                                           "Укажите пароль пользователя");
        }

        /// <summary>
        /// A path counts as valid exactly when constructing a File from it does not throw. Any
        /// exception yields false.
        /// </summary>
        private static bool IsValidPath(string path)
        {
            try
            {
                new File(path);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Handles TextChanged for both text boxes. It rechecks only the rules bound to the changed
        /// box, then reports whether all rules pass.
        /// </summary>
        private void Changed(object sender, EventArgs e)
        {
            errorProviderDecorator.CheckRules((Control)sender);
            StateChanged(errorProviderDecorator.IsOK());
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog
                {
                    InitialDirectory = GetDatabaseDirectory(),
                    Filter           = "Файл БД (*.sdf)|*.sdf",
                    Multiselect      = false,
                    CheckFileExists  = true,
                    Title            = "Выбор файла базы данных"
                };
            // The text box changes only when the user confirms. That change raises TextChanged,
            // which revalidates through Changed.
            if(openFileDialog.ShowDialog(this) == DialogResult.OK)
                dbFileTextBox.Text = openFileDialog.FileName;
        }

        /// <summary>
        /// The typed file's directory is used only when its path is valid and the file exists. In
        /// every other case, such as a valid path to a missing file, the directory of the default
        /// database file is returned.
        /// </summary>
        private string GetDatabaseDirectory()
        {
            var fileSystemEntry = ApplicationLocation.DataDefaultLocation.DatabaseFile.GetPath();
            var dbFile          = new File(fileSystemEntry);
            var currentFile     = IsValidPath(dbFileTextBox.Text) ? new File(dbFileTextBox.Text) : dbFile;
            return (currentFile.Exists ? currentFile : dbFile).Directory.FullPath;
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tableLayoutPanel1 = new TableLayoutPanel();
            label1 = new Label();
            passwordTextBox = new TextBox();
            label5 = new Label();
            dbFileTextBox = new TextBox();
            buttonOpen = new Button();
            errorProvider = new ErrorProvider(components);
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 7;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 37F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(buttonOpen, 5, 0);
            tableLayoutPanel1.Controls.Add(passwordTextBox, 1, 1);
            tableLayoutPanel1.Controls.Add(label5, 0, 1);
            tableLayoutPanel1.Controls.Add(dbFileTextBox, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new System.Drawing.Size(360, 63);
            tableLayoutPanel1.TabIndex = 20;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.FlatStyle = FlatStyle.System;
            label1.Location = new System.Drawing.Point(10, 5);
            label1.Margin = new Padding(10, 5, 3, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(107, 13);
            label1.TabIndex = 10;
            label1.Text = "Файл базы данных:";
            // 
            // passwordTextBox
            // 
            passwordTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(passwordTextBox, 2);
            passwordTextBox.Location = new System.Drawing.Point(123, 38);
            passwordTextBox.Name = "passwordTextBox";
            passwordTextBox.PasswordChar = '*';
            passwordTextBox.Size = new System.Drawing.Size(94, 20);
            passwordTextBox.TabIndex = 2;
            passwordTextBox.TextChanged += Changed;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.FlatStyle = FlatStyle.System;
            label5.Location = new System.Drawing.Point(10, 40);
            label5.Margin = new Padding(10, 5, 3, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(48, 13);
            label5.TabIndex = 18;
            label5.Text = "Пароль:";
            // 
            // dbFileTextBox
            // 
            dbFileTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(dbFileTextBox, 4);
            dbFileTextBox.Location = new System.Drawing.Point(123, 3);
            dbFileTextBox.Name = "dbFileTextBox";
            dbFileTextBox.Size = new System.Drawing.Size(177, 20);
            dbFileTextBox.TabIndex = 0;
            dbFileTextBox.TextChanged += Changed;
            // 
            // buttonOpen
            // 
            buttonOpen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonOpen.Location = new System.Drawing.Point(306, 3);
            buttonOpen.Name = "buttonOpen";
            buttonOpen.Size = new System.Drawing.Size(31, 20);
            buttonOpen.TabIndex = 1;
            buttonOpen.Text = "...";
            buttonOpen.UseVisualStyleBackColor = true;
            buttonOpen.Click += buttonOpen_Click;
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // MSSqlCESettingsControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "MSSqlCESettingsControl";
            Size = new System.Drawing.Size(360, 63);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        #region private

        private readonly ErrorProviderDecorator     errorProviderDecorator;
        /// <summary>
        /// Converts between the stored encoded password and the plain text shown in the password
        /// box.
        /// </summary>
        private readonly IDBPasswordService dbPasswordService;
        private IContainer       components;
        private TableLayoutPanel tableLayoutPanel1;
        private TextBox          passwordTextBox;
        private Label            label5;
        private Label            label1;
        private TextBox          dbFileTextBox;
        private Button           buttonOpen;
        private ErrorProvider    errorProvider;

        #endregion
    }
}
