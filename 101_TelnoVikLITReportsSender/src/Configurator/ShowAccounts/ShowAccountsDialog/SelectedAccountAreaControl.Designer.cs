namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog
{
    partial class SelectedAccountAreaControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            buttonEditAccount = new System.Windows.Forms.Button();
            panelOrgsButtons = new System.Windows.Forms.Panel();
            buttonRefresh = new System.Windows.Forms.Button();
            buttonEditOrg = new System.Windows.Forms.Button();
            buttonAddOrg = new System.Windows.Forms.Button();
            organizationsListControl = new OrganizationsListControl();
            labelOgrsCount = new System.Windows.Forms.Label();
            labelSignerName = new System.Windows.Forms.Label();
            buttonAccountDisable = new System.Windows.Forms.Button();
            labelSeparator = new System.Windows.Forms.Label();
            tableLayoutPanel1.SuspendLayout();
            panelOrgsButtons.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(buttonEditAccount, 1, 0);
            tableLayoutPanel1.Controls.Add(panelOrgsButtons, 0, 3);
            tableLayoutPanel1.Controls.Add(organizationsListControl, 0, 4);
            tableLayoutPanel1.Controls.Add(labelOgrsCount, 0, 2);
            tableLayoutPanel1.Controls.Add(labelSignerName, 0, 0);
            tableLayoutPanel1.Controls.Add(buttonAccountDisable, 2, 0);
            tableLayoutPanel1.Controls.Add(labelSeparator, 0, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(491, 299);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // buttonEditAccount
            // 
            buttonEditAccount.BackColor = System.Drawing.SystemColors.ButtonFace;
            buttonEditAccount.Location = new System.Drawing.Point(97, 10);
            buttonEditAccount.Margin = new System.Windows.Forms.Padding(0, 10, 0, 3);
            buttonEditAccount.Name = "buttonEditAccount";
            buttonEditAccount.Size = new System.Drawing.Size(110, 26);
            buttonEditAccount.TabIndex = 2;
            buttonEditAccount.Text = "Редактировать...";
            buttonEditAccount.UseVisualStyleBackColor = true;
            // 
            // panelOrgsButtons
            // 
            tableLayoutPanel1.SetColumnSpan(panelOrgsButtons, 4);
            panelOrgsButtons.Controls.Add(buttonRefresh);
            panelOrgsButtons.Controls.Add(buttonEditOrg);
            panelOrgsButtons.Controls.Add(buttonAddOrg);
            panelOrgsButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            panelOrgsButtons.Location = new System.Drawing.Point(9, 76);
            panelOrgsButtons.Margin = new System.Windows.Forms.Padding(9, 3, 10, 3);
            panelOrgsButtons.Name = "panelOrgsButtons";
            panelOrgsButtons.Size = new System.Drawing.Size(472, 34);
            panelOrgsButtons.TabIndex = 5;
            // 
            // buttonRefresh
            // 
            buttonRefresh.BackColor = System.Drawing.SystemColors.ButtonFace;
            buttonRefresh.Location = new System.Drawing.Point(201, 3);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new System.Drawing.Size(94, 26);
            buttonRefresh.TabIndex = 7;
            buttonRefresh.Text = "Обновить";
            buttonRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            buttonRefresh.UseVisualStyleBackColor = true;
            // 
            // buttonEditOrg
            // 
            buttonEditOrg.BackColor = System.Drawing.SystemColors.ButtonFace;
            buttonEditOrg.Location = new System.Drawing.Point(98, 3);
            buttonEditOrg.Name = "buttonEditOrg";
            buttonEditOrg.Size = new System.Drawing.Size(100, 26);
            buttonEditOrg.TabIndex = 6;
            buttonEditOrg.Text = "Реквизиты...";
            buttonEditOrg.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            buttonEditOrg.UseVisualStyleBackColor = true;
            // 
            // buttonAddOrg
            // 
            buttonAddOrg.BackColor = System.Drawing.SystemColors.ButtonFace;
            buttonAddOrg.Location = new System.Drawing.Point(0, 3);
            buttonAddOrg.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            buttonAddOrg.Name = "buttonAddOrg";
            buttonAddOrg.Size = new System.Drawing.Size(95, 26);
            buttonAddOrg.TabIndex = 5;
            buttonAddOrg.Text = "Добавить...";
            buttonAddOrg.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            buttonAddOrg.UseVisualStyleBackColor = true;
            // 
            // organizationsListControl
            // 
            organizationsListControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(organizationsListControl, 4);
            organizationsListControl.Location = new System.Drawing.Point(10, 113);
            organizationsListControl.Margin = new System.Windows.Forms.Padding(10, 0, 10, 10);
            organizationsListControl.Name = "organizationsListControl";
            organizationsListControl.Size = new System.Drawing.Size(471, 176);
            organizationsListControl.TabIndex = 8;
            // 
            // labelOgrsCount
            // 
            labelOgrsCount.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            labelOgrsCount.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(labelOgrsCount, 4);
            labelOgrsCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            labelOgrsCount.Location = new System.Drawing.Point(10, 55);
            labelOgrsCount.Margin = new System.Windows.Forms.Padding(10, 7, 10, 0);
            labelOgrsCount.Name = "labelOgrsCount";
            labelOgrsCount.Size = new System.Drawing.Size(149, 18);
            labelOgrsCount.TabIndex = 4;
            labelOgrsCount.Text = "Кол-во организаций";
            labelOgrsCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSignerName
            // 
            labelSignerName.AutoEllipsis = true;
            labelSignerName.AutoSize = true;
            labelSignerName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            labelSignerName.Location = new System.Drawing.Point(10, 5);
            labelSignerName.Margin = new System.Windows.Forms.Padding(10, 5, 3, 0);
            labelSignerName.Name = "labelSignerName";
            labelSignerName.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            labelSignerName.Size = new System.Drawing.Size(84, 26);
            labelSignerName.TabIndex = 1;
            labelSignerName.Text = "SignerName";
            // 
            // buttonAccountDisable
            // 
            buttonAccountDisable.BackColor = System.Drawing.SystemColors.ButtonFace;
            buttonAccountDisable.Location = new System.Drawing.Point(210, 10);
            buttonAccountDisable.Margin = new System.Windows.Forms.Padding(3, 10, 10, 3);
            buttonAccountDisable.Name = "buttonAccountDisable";
            buttonAccountDisable.Size = new System.Drawing.Size(75, 26);
            buttonAccountDisable.TabIndex = 3;
            buttonAccountDisable.Text = "Отключить";
            buttonAccountDisable.UseVisualStyleBackColor = true;
            buttonAccountDisable.Click += buttonAccountDisable_Click;
            // 
            // labelSeparator
            // 
            labelSeparator.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            labelSeparator.BackColor = System.Drawing.SystemColors.ControlText;
            tableLayoutPanel1.SetColumnSpan(labelSeparator, 4);
            labelSeparator.ForeColor = System.Drawing.SystemColors.ControlText;
            labelSeparator.Location = new System.Drawing.Point(6, 45);
            labelSeparator.Margin = new System.Windows.Forms.Padding(6, 5, 6, 0);
            labelSeparator.Name = "labelSeparator";
            labelSeparator.Size = new System.Drawing.Size(479, 1);
            labelSeparator.TabIndex = 8;
            // 
            // SelectedAccountAreaControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "SelectedAccountAreaControl";
            Size = new System.Drawing.Size(491, 299);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            panelOrgsButtons.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button buttonEditAccount;
        private System.Windows.Forms.Panel panelOrgsButtons;
        private System.Windows.Forms.Button buttonAddOrg;
        private System.Windows.Forms.Button buttonEditOrg;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Button buttonAccountDisable;
        private OrganizationsListControl organizationsListControl;
        private System.Windows.Forms.Label labelOgrsCount;
        private System.Windows.Forms.Label labelSignerName;
        private System.Windows.Forms.Label labelSeparator;
    }
}
