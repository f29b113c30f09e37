#region Using Directives

using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

#endregion

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog
{
    public class AccountListAreaControl : UserControl
    {
        private IContainer components;

        private Button addAccountButton;
        private AccountListControl accountListControl;

        public AccountListControl AccountList
        {
            get { return accountListControl; }
        }

        public event System.EventHandler AddAccountClicked = (a, b) => {};

        public AccountListAreaControl()
        {
            InitializeComponent();
        }

        private void accountListControl_SizeChanged(object sender, System.EventArgs e)
        {
            UpdateButtonPosition();
        }

        private void accountListControl_ItemsListChanged(object sender, System.EventArgs e)
        {
            UpdateButtonPosition();
        }

        private void addAccountButton_Click(object sender, System.EventArgs e)
        {
            AddAccountClicked(this, System.EventArgs.Empty);
        }

        private void UpdateButtonPosition()
        {
            int yPosition = System.Math.Min(accountListControl.ListHeight, accountListControl.Height);
            addAccountButton.Location = new Point(addAccountButton.Location.X, yPosition + addAccountButton.Margin.Top);
        }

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
            this.addAccountButton = new System.Windows.Forms.Button();
            this.accountListControl = new TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog.AccountListControl();
            this.SuspendLayout();
            // 
            // addAccountButton
            // 
            this.addAccountButton.Location = new System.Drawing.Point(2, 299);
            this.addAccountButton.Margin = new Padding(0, 5, 0, 0);
            this.addAccountButton.Name = "addAccountButton";
            this.addAccountButton.Size = new System.Drawing.Size(155, 26);
            this.addAccountButton.TabIndex = 0;
            this.addAccountButton.Text = "Добавить пользователя...";
            this.addAccountButton.UseVisualStyleBackColor = true;
            this.addAccountButton.Click += new System.EventHandler(this.addAccountButton_Click);
            // 
            // accountListControl
            // 
            this.accountListControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.accountListControl.Location = new System.Drawing.Point(0, 0);
            this.accountListControl.Margin = new Padding(0);
            this.accountListControl.Name = "accountListControl";
            this.accountListControl.Size = new System.Drawing.Size(235, 294);
            this.accountListControl.TabIndex = 1;
            this.accountListControl.ItemsListChanged += new System.EventHandler(this.accountListControl_ItemsListChanged);
            this.accountListControl.SizeChanged += new System.EventHandler(this.accountListControl_SizeChanged);
            // 
            // AccountListAreaControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.addAccountButton);
            this.Controls.Add(this.accountListControl);
            this.Name = "AccountListAreaControl";
            this.Size = new System.Drawing.Size(235, 325);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
