namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm
{
    partial class PfrMigrationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel startingTableLayout;
        private System.Windows.Forms.Button dontShowAgainButton;
        private System.Windows.Forms.Button startMigrateButton;
        private System.Windows.Forms.Button remindLaterButton;
        private System.Windows.Forms.TableLayoutPanel textsTableLayoutPanel;
        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.Label startingTextLabel;
        private Gui.CenterImageUserControl mainImageUserControl;

        private System.Windows.Forms.TableLayoutPanel migrationInProgressTableLayoutPanel;
        private System.Windows.Forms.Label documentsRemainingLabel;
        private Jobs.ProgressBarWithText progressBar;
        private System.Windows.Forms.Button pauseMigrationButton;
        private System.Windows.Forms.TableLayoutPanel migratingPausedLayoutPanel;
        private System.Windows.Forms.Label unsentDocumentsLabel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button resumeMigrationButton;
        private System.Windows.Forms.TableLayoutPanel migrationFinishedTableLayoutPanel;
        private System.Windows.Forms.Label sentSuccesfullyLabel;
        private System.Windows.Forms.Label sentUnsuccessfullyLabel;
        private System.Windows.Forms.Label retryTextLabel;
        private System.Windows.Forms.Button goToWebButton;
        private System.Windows.Forms.Button resumeInLiteButton;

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PfrMigrationForm));
            this.startingTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.dontShowAgainButton = new System.Windows.Forms.Button();
            this.startMigrateButton = new System.Windows.Forms.Button();
            this.remindLaterButton = new System.Windows.Forms.Button();
            this.textsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.headerLabel = new System.Windows.Forms.Label();
            this.startingTextLabel = new System.Windows.Forms.Label();
            this.mainImageUserControl = new Gui.CenterImageUserControl();
            this.migrationInProgressTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.documentsRemainingLabel = new System.Windows.Forms.Label();
            this.progressBar = new Jobs.ProgressBarWithText();
            this.pauseMigrationButton = new System.Windows.Forms.Button();
            this.migratingPausedLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.unsentDocumentsLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.resumeMigrationButton = new System.Windows.Forms.Button();
            this.migrationFinishedTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.sentSuccesfullyLabel = new System.Windows.Forms.Label();
            this.sentUnsuccessfullyLabel = new System.Windows.Forms.Label();
            this.retryTextLabel = new System.Windows.Forms.Label();
            this.goToWebButton = new System.Windows.Forms.Button();
            this.resumeInLiteButton = new System.Windows.Forms.Button();
            this.startingTableLayout.SuspendLayout();
            this.textsTableLayoutPanel.SuspendLayout();
            this.migrationInProgressTableLayoutPanel.SuspendLayout();
            this.migratingPausedLayoutPanel.SuspendLayout();
            this.migrationFinishedTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // startingTableLayout
            // 
            this.startingTableLayout.ColumnCount = 4;
            this.startingTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.startingTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 91F));
            this.startingTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.startingTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.startingTableLayout.Controls.Add(this.dontShowAgainButton, 0, 1);
            this.startingTableLayout.Controls.Add(this.startMigrateButton, 2, 1);
            this.startingTableLayout.Controls.Add(this.remindLaterButton, 3, 1);
            this.startingTableLayout.Controls.Add(this.textsTableLayoutPanel, 0, 0);
            this.startingTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.startingTableLayout.Location = new System.Drawing.Point(0, 0);
            this.startingTableLayout.Margin = new System.Windows.Forms.Padding(0);
            this.startingTableLayout.Name = "startingTableLayout";
            this.startingTableLayout.Padding = new System.Windows.Forms.Padding(12);
            this.startingTableLayout.RowCount = 2;
            this.startingTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.startingTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.startingTableLayout.Size = new System.Drawing.Size(602, 322);
            this.startingTableLayout.TabIndex = 0;
            // 
            // dontShowAgainButton
            // 
            this.dontShowAgainButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dontShowAgainButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.dontShowAgainButton.Location = new System.Drawing.Point(12, 275);
            this.dontShowAgainButton.Margin = new System.Windows.Forms.Padding(0);
            this.dontShowAgainButton.Name = "dontShowAgainButton";
            this.dontShowAgainButton.Size = new System.Drawing.Size(180, 35);
            this.dontShowAgainButton.TabIndex = 1;
            this.dontShowAgainButton.Text = "Больше не показывать";
            this.dontShowAgainButton.UseVisualStyleBackColor = true;
            this.dontShowAgainButton.Click += new System.EventHandler(this.dontShowAgainButton_Click);
            // 
            // startMigrateButton
            // 
            this.startMigrateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.startMigrateButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.startMigrateButton.Location = new System.Drawing.Point(283, 275);
            this.startMigrateButton.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.startMigrateButton.Name = "startMigrateButton";
            this.startMigrateButton.Size = new System.Drawing.Size(145, 35);
            this.startMigrateButton.TabIndex = 2;
            this.startMigrateButton.Text = "Начать перенос";
            this.startMigrateButton.UseVisualStyleBackColor = true;
            this.startMigrateButton.Click += new System.EventHandler(this.startMigrateButton_Click);
            // 
            // remindLaterButton
            // 
            this.remindLaterButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.remindLaterButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.remindLaterButton.Location = new System.Drawing.Point(438, 275);
            this.remindLaterButton.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.remindLaterButton.Name = "remindLaterButton";
            this.remindLaterButton.Size = new System.Drawing.Size(152, 35);
            this.remindLaterButton.TabIndex = 3;
            this.remindLaterButton.Text = "Напомнить позже";
            this.remindLaterButton.UseVisualStyleBackColor = true;
            this.remindLaterButton.Click += new System.EventHandler(this.remindLaterButton_Click);
            // 
            // textsTableLayoutPanel
            // 
            this.textsTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.textsTableLayoutPanel.BackColor = System.Drawing.Color.White;
            this.textsTableLayoutPanel.ColumnCount = 2;
            this.startingTableLayout.SetColumnSpan(this.textsTableLayoutPanel, 4);
            this.textsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 129F));
            this.textsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.textsTableLayoutPanel.Controls.Add(this.headerLabel, 1, 0);
            this.textsTableLayoutPanel.Controls.Add(this.startingTextLabel, 1, 1);
            this.textsTableLayoutPanel.Controls.Add(this.mainImageUserControl, 0, 0);
            this.textsTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textsTableLayoutPanel.Location = new System.Drawing.Point(12, 12);
            this.textsTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 15);
            this.textsTableLayoutPanel.Name = "textsTableLayoutPanel";
            this.textsTableLayoutPanel.RowCount = 2;
            this.textsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 96F));
            this.textsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.textsTableLayoutPanel.Size = new System.Drawing.Size(578, 248);
            this.textsTableLayoutPanel.TabIndex = 4;
            // 
            // headerLabel
            // 
            this.headerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.headerLabel.AutoSize = true;
            this.headerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.headerLabel.Location = new System.Drawing.Point(132, 37);
            this.headerLabel.Margin = new System.Windows.Forms.Padding(3, 18, 3, 0);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new System.Drawing.Size(443, 40);
            this.headerLabel.TabIndex = 0;
            this.headerLabel.Text = "Перенесите ваши отчеты и письма на сервер,\r\nчтобы не потерять к ним доступ";
            // 
            // startingTextLabel
            // 
            this.startingTextLabel.AutoSize = true;
            this.startingTextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.startingTextLabel.Location = new System.Drawing.Point(132, 102);
            this.startingTextLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.startingTextLabel.Name = "startingTextLabel";
            this.startingTextLabel.Size = new System.Drawing.Size(402, 96);
            this.startingTextLabel.TabIndex = 1;
            this.startingTextLabel.Text = resources.GetString("startingTextLabel.Text");
            // 
            // mainImageUserControl
            // 
            this.mainImageUserControl.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mainImageUserControl.Image = null;
            this.mainImageUserControl.Location = new System.Drawing.Point(14, 5);
            this.mainImageUserControl.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.mainImageUserControl.Name = "mainImageUserControl";
            this.mainImageUserControl.Size = new System.Drawing.Size(100, 91);
            this.mainImageUserControl.TabIndex = 2;
            // 
            // migrationInProgressTableLayoutPanel
            // 
            this.migrationInProgressTableLayoutPanel.ColumnCount = 3;
            this.migrationInProgressTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 192F));
            this.migrationInProgressTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.migrationInProgressTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.migrationInProgressTableLayoutPanel.Controls.Add(this.documentsRemainingLabel, 0, 0);
            this.migrationInProgressTableLayoutPanel.Controls.Add(this.progressBar, 0, 1);
            this.migrationInProgressTableLayoutPanel.Controls.Add(this.pauseMigrationButton, 2, 2);
            this.migrationInProgressTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.migrationInProgressTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.migrationInProgressTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.migrationInProgressTableLayoutPanel.Name = "migrationInProgressTableLayoutPanel";
            this.migrationInProgressTableLayoutPanel.Padding = new System.Windows.Forms.Padding(20, 15, 20, 0);
            this.migrationInProgressTableLayoutPanel.RowCount = 3;
            this.migrationInProgressTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.migrationInProgressTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.migrationInProgressTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.migrationInProgressTableLayoutPanel.Size = new System.Drawing.Size(602, 322);
            this.migrationInProgressTableLayoutPanel.TabIndex = 1;
            // 
            // documentsRemainingLabel
            // 
            this.documentsRemainingLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.documentsRemainingLabel.AutoSize = true;
            this.documentsRemainingLabel.Location = new System.Drawing.Point(23, 18);
            this.documentsRemainingLabel.Name = "documentsRemainingLabel";
            this.documentsRemainingLabel.Size = new System.Drawing.Size(128, 13);
            this.documentsRemainingLabel.TabIndex = 0;
            this.documentsRemainingLabel.Text = "Осталось 0 документов";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.migrationInProgressTableLayoutPanel.SetColumnSpan(this.progressBar, 3);
            this.progressBar.ForeColor = System.Drawing.Color.FromArgb(0, 7, 217, 42);
            this.progressBar.Location = new System.Drawing.Point(23, 38);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(556, 14);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 1;
            // 
            // pauseMigrationButton
            // 
            this.pauseMigrationButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pauseMigrationButton.Location = new System.Drawing.Point(415, 60);
            this.pauseMigrationButton.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.pauseMigrationButton.Name = "pauseMigrationButton";
            this.pauseMigrationButton.Size = new System.Drawing.Size(164, 25);
            this.pauseMigrationButton.TabIndex = 2;
            this.pauseMigrationButton.Text = "Поставить на паузу";
            this.pauseMigrationButton.UseVisualStyleBackColor = true;
            this.pauseMigrationButton.Click += new System.EventHandler(this.pauseMigration_Click);
            // 
            // migratingPausedLayoutPanel
            // 
            this.migratingPausedLayoutPanel.ColumnCount = 2;
            this.migratingPausedLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 410F));
            this.migratingPausedLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.migratingPausedLayoutPanel.Controls.Add(this.unsentDocumentsLabel, 0, 0);
            this.migratingPausedLayoutPanel.Controls.Add(this.okButton, 0, 1);
            this.migratingPausedLayoutPanel.Controls.Add(this.resumeMigrationButton, 1, 1);
            this.migratingPausedLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.migratingPausedLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.migratingPausedLayoutPanel.Name = "migratingPausedLayoutPanel";
            this.migratingPausedLayoutPanel.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.migratingPausedLayoutPanel.RowCount = 2;
            this.migratingPausedLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 51F));
            this.migratingPausedLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.migratingPausedLayoutPanel.Size = new System.Drawing.Size(602, 322);
            this.migratingPausedLayoutPanel.TabIndex = 2;
            // 
            // unsentDocumentsLabel
            // 
            this.unsentDocumentsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.unsentDocumentsLabel.AutoSize = true;
            this.migratingPausedLayoutPanel.SetColumnSpan(this.unsentDocumentsLabel, 2);
            this.unsentDocumentsLabel.Location = new System.Drawing.Point(23, 19);
            this.unsentDocumentsLabel.Name = "unsentDocumentsLabel";
            this.unsentDocumentsLabel.Size = new System.Drawing.Size(556, 13);
            this.unsentDocumentsLabel.TabIndex = 0;
            this.unsentDocumentsLabel.Text = "0 документов не отправлены на сервер. Возобновить перенос можно в меню настроек"+
    " Лайта";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(375, 54);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(52, 25);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "ОК";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // resumeMigrationButton
            // 
            this.resumeMigrationButton.Location = new System.Drawing.Point(433, 54);
            this.resumeMigrationButton.Name = "resumeMigrationButton";
            this.resumeMigrationButton.Size = new System.Drawing.Size(136, 25);
            this.resumeMigrationButton.TabIndex = 2;
            this.resumeMigrationButton.Text = "Возобновить перенос";
            this.resumeMigrationButton.UseVisualStyleBackColor = true;
            this.resumeMigrationButton.Click += new System.EventHandler(this.resumeMigrationButton_Click);
            // 
            // migrationFinishedTableLayoutPanel
            // 
            this.migrationFinishedTableLayoutPanel.ColumnCount = 2;
            this.migrationFinishedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 370F));
            this.migrationFinishedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.migrationFinishedTableLayoutPanel.Controls.Add(this.sentSuccesfullyLabel, 0, 0);
            this.migrationFinishedTableLayoutPanel.Controls.Add(this.sentUnsuccessfullyLabel, 0, 1);
            this.migrationFinishedTableLayoutPanel.Controls.Add(this.retryTextLabel, 0, 2);
            this.migrationFinishedTableLayoutPanel.Controls.Add(this.goToWebButton, 0, 3);
            this.migrationFinishedTableLayoutPanel.Controls.Add(this.resumeInLiteButton, 1, 3);
            this.migrationFinishedTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.migrationFinishedTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.migrationFinishedTableLayoutPanel.Name = "migrationFinishedTableLayoutPanel";
            this.migrationFinishedTableLayoutPanel.Padding = new System.Windows.Forms.Padding(20, 15, 20, 0);
            this.migrationFinishedTableLayoutPanel.RowCount = 4;
            this.migrationFinishedTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.migrationFinishedTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.migrationFinishedTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.migrationFinishedTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.migrationFinishedTableLayoutPanel.Size = new System.Drawing.Size(602, 322);
            this.migrationFinishedTableLayoutPanel.TabIndex = 3;
            // 
            // sentSuccesfullyLabel
            // 
            this.sentSuccesfullyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sentSuccesfullyLabel.AutoSize = true;
            this.migrationFinishedTableLayoutPanel.SetColumnSpan(this.sentSuccesfullyLabel, 2);
            this.sentSuccesfullyLabel.Location = new System.Drawing.Point(23, 18);
            this.sentSuccesfullyLabel.Name = "sentSuccesfullyLabel";
            this.sentSuccesfullyLabel.Size = new System.Drawing.Size(556, 13);
            this.sentSuccesfullyLabel.TabIndex = 0;
            this.sentSuccesfullyLabel.Text = "Отправлено на сервер: 0 документов";
            // 
            // sentUnsuccessfullyLabel
            // 
            this.sentUnsuccessfullyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sentUnsuccessfullyLabel.AutoSize = true;
            this.migrationFinishedTableLayoutPanel.SetColumnSpan(this.sentUnsuccessfullyLabel, 2);
            this.sentUnsuccessfullyLabel.Location = new System.Drawing.Point(23, 35);
            this.sentUnsuccessfullyLabel.Name = "sentUnsuccessfullyLabel";
            this.sentUnsuccessfullyLabel.Size = new System.Drawing.Size(556, 13);
            this.sentUnsuccessfullyLabel.TabIndex = 1;
            this.sentUnsuccessfullyLabel.Text = "Не отправлено из-за ошибок: 0 документов";
            // 
            // retryTextLabel
            // 
            this.retryTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.retryTextLabel.AutoSize = true;
            this.migrationFinishedTableLayoutPanel.SetColumnSpan(this.retryTextLabel, 2);
            this.retryTextLabel.Location = new System.Drawing.Point(23, 58);
            this.retryTextLabel.Name = "retryTextLabel";
            this.retryTextLabel.Size = new System.Drawing.Size(556, 13);
            this.retryTextLabel.TabIndex = 2;
            this.retryTextLabel.Text = "Повторить попытку переноса можно в меню настроек Лайта";
            // 
            // goToWebButton
            // 
            this.goToWebButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.goToWebButton.Location = new System.Drawing.Point(192, 83);
            this.goToWebButton.Name = "goToWebButton";
            this.goToWebButton.Size = new System.Drawing.Size(195, 25);
            this.goToWebButton.TabIndex = 3;
            this.goToWebButton.Text = "Перейти в веб-версию Экстерна";
            this.goToWebButton.UseVisualStyleBackColor = true;
            this.goToWebButton.Click += new System.EventHandler(this.goToWebButton_Click);
            // 
            // resumeInLiteButton
            // 
            this.resumeInLiteButton.Location = new System.Drawing.Point(393, 83);
            this.resumeInLiteButton.Name = "resumeInLiteButton";
            this.resumeInLiteButton.Size = new System.Drawing.Size(176, 25);
            this.resumeInLiteButton.TabIndex = 4;
            this.resumeInLiteButton.Text = "Продолжить работу в Лайте";
            this.resumeInLiteButton.UseVisualStyleBackColor = true;
            this.resumeInLiteButton.Click += new System.EventHandler(this.resumeInLiteButton_Click);
            // 
            // PfrMigrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(602, 322);
            this.Controls.Add(this.migrationInProgressTableLayoutPanel);
            this.Controls.Add(this.migrationFinishedTableLayoutPanel);
            this.Controls.Add(this.migratingPausedLayoutPanel);
            this.Controls.Add(this.startingTableLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PfrMigrationForm";
            this.Text = "PfrMigrationForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PfrMigrationForm_FormClosing);
            this.startingTableLayout.ResumeLayout(false);
            this.textsTableLayoutPanel.ResumeLayout(false);
            this.textsTableLayoutPanel.PerformLayout();
            this.migrationInProgressTableLayoutPanel.ResumeLayout(false);
            this.migrationInProgressTableLayoutPanel.PerformLayout();
            this.migratingPausedLayoutPanel.ResumeLayout(false);
            this.migratingPausedLayoutPanel.PerformLayout();
            this.migrationFinishedTableLayoutPanel.ResumeLayout(false);
            this.migrationFinishedTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
