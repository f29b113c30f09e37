#region Using Directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Management;
using System.Drawing;
using System.Windows.Forms;


using TelnoVik.LIT.KELite.Core.Data;

#endregion

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog
{
    public class AccountItemControl : UserControl
    {
        private const int RowHeight = 16;

        private readonly Color enabledAccountBackColor = SystemColors.Window;
        private readonly Color disabledAccountBackColor = Color.FromArgb(250, 249, 248);
        private readonly Color enabledAccountForeColor = Color.Black;
        private readonly Color disabledAccountForeColor = Color.Gray;

        private IContainer components;
        private TelnoVik.LIT.ReportsSender.Gui.FlickerFreeControls.FlickerFreeTableLayoutPanel layoutPanel;
        private Label usernameLabel;
        private Label innkppLabel;
        private Label organizationLabel;
        private Label countLabel;

        public AccountItemControl()
        {
            InitializeComponent();
            if (!IsDesignMode)
            {
                ResetSampleInfo();
                SetCounter(0, false);
            }
            InitBubblingClick();
        }

        public void Bind(AccountPresentation accountPresentation)
        {
            SuspendLayout();
            AccountDisplayName = accountPresentation.CertificateOwner;
            DisabledItem = accountPresentation.Disabled;
            IOrganizationPresentation organization = accountPresentation.HeadOrganization;
            organizationLabel.Text = organization != null ? organization.Title : string.Empty;
            innkppLabel.Text = organization != null ? organization.GetInnKpp().ToShortString() : string.Empty;
            ItemForeColor = DisabledItem ? disabledAccountForeColor : enabledAccountForeColor;
            ItemBackColor = DisabledItem ? disabledAccountBackColor : enabledAccountBackColor;
            NameForeColor = ItemForeColor;
            BackColor = ItemBackColor;
            if (!string.IsNullOrWhiteSpace(accountPresentation.GroupName) && layoutPanel.RowCount < 5)
            {
                AddGroupName(accountPresentation.GroupName);
            }
            ResumeLayout();
        }

        public void SetCounter(int counterValue, bool visible)
        {
            countLabel.Text = counterValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            countLabel.Visible = visible;
            layoutPanel.ColumnStyles[1].Width = visible ? 45 : 0;
        }

        private void AddGroupName(string groupName)
        {
            layoutPanel.RowCount++;
            Size = new Size(Size.Width, Size.Height + RowHeight);
            countLabel.Margin = new Padding(countLabel.Margin.Left, countLabel.Margin.Top + 8, countLabel.Margin.Right, countLabel.Margin.Bottom);
            RowStyle rowStyle = layoutPanel.RowStyles[0];
            layoutPanel.RowStyles.Insert(layoutPanel.RowCount - 2, new RowStyle(rowStyle.SizeType, rowStyle.Height));
            var groupLabel = CreateGroupNameLabel(groupName);
            groupLabel.Click += BubblingClick;
            layoutPanel.Controls.Add(groupLabel, 0, layoutPanel.RowCount - 2);
        }

        private Label CreateGroupNameLabel(string groupName)
        {
            return new Label
                {
                    Text = "Группа " + groupName,
                    Name = "groupNameLabel",
                    Font = innkppLabel.Font,
                    Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                    AutoEllipsis = true,
                    BackColor = Color.Transparent,
                    ForeColor = Color.Gray,
                    Location = new Point(5, 35),
                    Margin = new Padding(5, 0, 0, 0),
                    Size = new Size(250, 16)
                };
        }

        private void InitBubblingClick()
        {
            layoutPanel.Click += BubblingClick;
            usernameLabel.Click += BubblingClick;
            organizationLabel.Click += BubblingClick;
            countLabel.Click += BubblingClick;
            innkppLabel.Click += BubblingClick;
        }

        private void BubblingClick(object sender, EventArgs e)
        {
            OnClick(e);
        }

        private void ResetSampleInfo()
        {
            usernameLabel.Text = "";
            organizationLabel.Text = "";
            innkppLabel.Text = "";
            countLabel.Text = "";
        }

        private bool IsDesignMode
        {
            get
            {
                return DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }

        public Color NameForeColor
        {
            get
            {
                return usernameLabel.ForeColor;
            }
            set
            {
                usernameLabel.ForeColor = value;
            }
        }

        public Color OrganizationForeColor
        {
            get
            {
                return organizationLabel.ForeColor;
            }
            set
            {
                organizationLabel.ForeColor = value;
                innkppLabel.ForeColor = value;
            }
        }

        public string AccountDisplayName
        {
            get { return usernameLabel.Text; }
            set { usernameLabel.Text = value; }
        }

        public bool DisabledItem { get; private set; }

        public Color CounterForeColor
        {
            get { return countLabel.ForeColor; }
            set { countLabel.ForeColor = value; }
        }

        public Color CounterBackColor
        {
            get { return countLabel.BackColor; }
            set { countLabel.BackColor = value; }
        }

        public Color ItemBackColor { get; private set; }
        public Color ItemForeColor { get; private set; }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        /// Required method for designer support.
        /// Do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.layoutPanel = new TelnoVik.LIT.ReportsSender.Gui.FlickerFreeControls.FlickerFreeTableLayoutPanel();
            this.usernameLabel = new System.Windows.Forms.Label();
            this.innkppLabel = new System.Windows.Forms.Label();
            this.organizationLabel = new System.Windows.Forms.Label();
            this.countLabel = new System.Windows.Forms.Label();
            this.layoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // layoutPanel
            // 
            this.layoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.layoutPanel.ColumnCount = 2;
            this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.layoutPanel.Controls.Add(this.usernameLabel, 0, 0);
            this.layoutPanel.Controls.Add(this.innkppLabel, 0, 2);
            this.layoutPanel.Controls.Add(this.organizationLabel, 0, 1);
            this.layoutPanel.Controls.Add(this.countLabel, 1, 0);
            this.layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutPanel.Location = new System.Drawing.Point(0, 0);
            this.layoutPanel.Name = "layoutPanel";
            this.layoutPanel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.layoutPanel.RowCount = 4;
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layoutPanel.Size = new System.Drawing.Size(300, 50);
            this.layoutPanel.TabIndex = 0;
            // 
            // usernameLabel
            // 
            this.usernameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.usernameLabel.AutoEllipsis = true;
            this.usernameLabel.BackColor = System.Drawing.Color.Transparent;
            this.usernameLabel.ForeColor = System.Drawing.Color.Black;
            this.usernameLabel.Location = new System.Drawing.Point(5, 3);
            this.usernameLabel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.usernameLabel.Name = "usernameLabel";
            this.usernameLabel.Size = new System.Drawing.Size(250, 16);
            this.usernameLabel.TabIndex = 1;
            this.usernameLabel.Text = "Достоевский Федор Михайлович";
            // 
            // innkppLabel
            // 
            this.innkppLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.innkppLabel.AutoEllipsis = true;
            this.innkppLabel.BackColor = System.Drawing.Color.Transparent;
            this.innkppLabel.ForeColor = System.Drawing.Color.Gray;
            this.innkppLabel.Location = new System.Drawing.Point(5, 35);
            this.innkppLabel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.innkppLabel.Name = "innkppLabel";
            this.innkppLabel.Size = new System.Drawing.Size(250, 16);
            this.innkppLabel.TabIndex = 3;
            this.innkppLabel.Text = "6611200001-234567891";
            // 
            // organizationLabel
            // 
            this.organizationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.organizationLabel.AutoEllipsis = true;
            this.organizationLabel.BackColor = System.Drawing.Color.Transparent;
            this.organizationLabel.ForeColor = System.Drawing.Color.Gray;
            this.organizationLabel.Location = new System.Drawing.Point(5, 19);
            this.organizationLabel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.organizationLabel.Name = "organizationLabel";
            this.organizationLabel.Size = new System.Drawing.Size(250, 16);
            this.organizationLabel.TabIndex = 2;
            this.organizationLabel.Text = "ООО \"Преступление и Наказание\"";
            // 
            // countLabel
            // 
            this.countLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.countLabel.AutoEllipsis = true;
            this.countLabel.AutoSize = true;
            this.countLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(163)))), ((int)(((byte)(225)))));
            this.countLabel.ForeColor = System.Drawing.Color.White;
            this.countLabel.Location = new System.Drawing.Point(260, 16);
            this.countLabel.Margin = new System.Windows.Forms.Padding(0, 13, 5, 0);
            this.countLabel.MaximumSize = new System.Drawing.Size(40, 17);
            this.countLabel.Name = "countLabel";
            this.countLabel.Padding = new System.Windows.Forms.Padding(2);
            this.layoutPanel.SetRowSpan(this.countLabel, 3);
            this.countLabel.Size = new System.Drawing.Size(35, 17);
            this.countLabel.TabIndex = 4;
            this.countLabel.Text = "9999";
            this.countLabel.Visible = false;
            // 
            // AccountItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.layoutPanel);
            this.Name = "AccountItemControl";
            this.Size = new System.Drawing.Size(300, 50);
            this.layoutPanel.ResumeLayout(false);
            this.layoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
