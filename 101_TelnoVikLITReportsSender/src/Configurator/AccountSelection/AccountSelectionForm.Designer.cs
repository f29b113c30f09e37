namespace TelnoVik.LIT.ReportsSender.Configurator.AccountSelection
{
    partial class AccountSelectionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            accountsListView = new System.Windows.Forms.ListView();
            organizationNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            innKppColumnHeader = new System.Windows.Forms.ColumnHeader();
            accountGroupNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            buttonsPanel = new System.Windows.Forms.Panel();
            cancelButton = new System.Windows.Forms.Button();
            okButton = new System.Windows.Forms.Button();
            mainTableLayoutPanel.SuspendLayout();
            buttonsPanel.SuspendLayout();
            SuspendLayout();
            // 
            // mainTableLayoutPanel
            // 
            mainTableLayoutPanel.ColumnCount = 1;
            mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            mainTableLayoutPanel.Controls.Add(accountsListView, 0, 0);
            mainTableLayoutPanel.Controls.Add(buttonsPanel, 0, 1);
            mainTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            mainTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            mainTableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            mainTableLayoutPanel.Name = "mainTableLayoutPanel";
            mainTableLayoutPanel.RowCount = 2;
            mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 62F));
            mainTableLayoutPanel.Size = new System.Drawing.Size(979, 321);
            mainTableLayoutPanel.TabIndex = 0;
            // 
            // accountsListView
            // 
            accountsListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            accountsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { organizationNameColumnHeader, innKppColumnHeader, accountGroupNameColumnHeader });
            accountsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            accountsListView.FullRowSelect = true;
            accountsListView.GridLines = true;
            accountsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            accountsListView.HideSelection = false;
            accountsListView.Location = new System.Drawing.Point(4, 4);
            accountsListView.Margin = new System.Windows.Forms.Padding(4);
            accountsListView.MultiSelect = false;
            accountsListView.Name = "accountsListView";
            accountsListView.Size = new System.Drawing.Size(971, 251);
            accountsListView.TabIndex = 0;
            accountsListView.UseCompatibleStateImageBehavior = false;
            accountsListView.View = System.Windows.Forms.View.Details;
            accountsListView.ItemSelectionChanged += accountsListView_ItemSelectionChanged;
            accountsListView.MouseDoubleClick += accountsListView_MouseDoubleClick;
            // 
            // organizationNameColumnHeader
            // 
            organizationNameColumnHeader.Text = "Организация";
            organizationNameColumnHeader.Width = 400;
            // 
            // innKppColumnHeader
            // 
            innKppColumnHeader.Text = "ИНН-КПП";
            innKppColumnHeader.Width = 160;
            // 
            // accountGroupNameColumnHeader
            // 
            accountGroupNameColumnHeader.Text = "Название группы";
            accountGroupNameColumnHeader.Width = 160;
            // 
            // buttonsPanel
            // 
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(okButton);
            buttonsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            buttonsPanel.Location = new System.Drawing.Point(4, 263);
            buttonsPanel.Margin = new System.Windows.Forms.Padding(4);
            buttonsPanel.Name = "buttonsPanel";
            buttonsPanel.Size = new System.Drawing.Size(971, 54);
            buttonsPanel.TabIndex = 0;
            // 
            // cancelButton
            // 
            cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(737, 11);
            cancelButton.Margin = new System.Windows.Forms.Padding(4);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(107, 32);
            cancelButton.TabIndex = 1;
            cancelButton.Text = "Назад";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += cancelButton_Click;
            // 
            // okButton
            // 
            okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            okButton.Enabled = false;
            okButton.Location = new System.Drawing.Point(852, 11);
            okButton.Margin = new System.Windows.Forms.Padding(4);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(107, 32);
            okButton.TabIndex = 0;
            okButton.Text = "Выбрать";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += okButton_Click;
            // 
            // AccountSelectionForm
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(979, 321);
            Controls.Add(mainTableLayoutPanel);
            Margin = new System.Windows.Forms.Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AccountSelectionForm";
            ShowIcon = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "AccountSelectionForm";
            mainTableLayoutPanel.ResumeLayout(false);
            buttonsPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mainTableLayoutPanel;
        private System.Windows.Forms.ListView accountsListView;
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.ColumnHeader organizationNameColumnHeader;
        private System.Windows.Forms.ColumnHeader innKppColumnHeader;
        private System.Windows.Forms.ColumnHeader accountGroupNameColumnHeader;
    }
}
