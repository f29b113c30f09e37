using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.FeatureNotificationForms
{
    /// <summary>
    /// Dialog telling the user about a change in how the program works. A subclass puts its text
    /// into contentPanel; under it stand a "do not show again" box and the OK and Cancel buttons.
    /// </summary>
    public class FeatureNotificationBaseForm : Form
    {
        public FeatureNotificationBaseForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True when the user ticked "do not show again".
        /// </summary>
        public bool HideNotificationForm
        {
            get { return hideNotificationCheckBox.Checked; }
        }

        /// <summary>
        /// Without the Cancel button the dialog can only be confirmed.
        /// </summary>
        public bool ShowCancelButton
        {
            get { return cancelButton.Visible; }
            set
            {
                cancelButton.Visible = value;
                CancelButton = value ? cancelButton : null;
            }
        }

        private void InitializeComponent()
        {
            contentPanel = new Panel();
            buttonsPanel = new FlowLayoutPanel();
            hideNotificationCheckBox = new CheckBox();
            okButton = new Button();
            cancelButton = new Button();
            bottomPanel = new TableLayoutPanel();
            buttonsPanel.SuspendLayout();
            bottomPanel.SuspendLayout();
            SuspendLayout();
            // 
            // contentPanel
            // 
            contentPanel.BackColor = SystemColors.Window;
            contentPanel.Dock = DockStyle.Fill;
            contentPanel.Name = "contentPanel";
            // 
            // hideNotificationCheckBox
            // 
            hideNotificationCheckBox.Anchor = AnchorStyles.Left;
            hideNotificationCheckBox.AutoSize = true;
            hideNotificationCheckBox.Margin = new Padding(10, 3, 3, 3);
            hideNotificationCheckBox.Name = "hideNotificationCheckBox";
            hideNotificationCheckBox.TabIndex = 2;
            hideNotificationCheckBox.Text = "Больше не показывать";
            // 
            // okButton
            // 
            okButton.DialogResult = DialogResult.OK;
            okButton.Name = "okButton";
            okButton.Size = new Size(90, 25);
            okButton.TabIndex = 0;
            okButton.Text = "OK";
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(90, 25);
            cancelButton.TabIndex = 1;
            cancelButton.Text = "Отмена";
            // 
            // buttonsPanel
            // 
            buttonsPanel.Anchor = AnchorStyles.Right;
            buttonsPanel.AutoSize = true;
            buttonsPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(okButton);
            buttonsPanel.Name = "buttonsPanel";
            // 
            // bottomPanel
            // 
            bottomPanel.AutoSize = true;
            bottomPanel.ColumnCount = 2;
            bottomPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            bottomPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            bottomPanel.Controls.Add(hideNotificationCheckBox, 0, 0);
            bottomPanel.Controls.Add(buttonsPanel, 1, 0);
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Name = "bottomPanel";
            bottomPanel.Padding = new Padding(0, 5, 5, 5);
            bottomPanel.RowCount = 1;
            bottomPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // 
            // FeatureNotificationBaseForm
            // 
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.Add(contentPanel);
            Controls.Add(bottomPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FeatureNotificationBaseForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            buttonsPanel.ResumeLayout(false);
            buttonsPanel.PerformLayout();
            bottomPanel.ResumeLayout(false);
            bottomPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        protected Panel contentPanel;
        private TableLayoutPanel bottomPanel;
        private FlowLayoutPanel buttonsPanel;
        private CheckBox hideNotificationCheckBox;
        private Button okButton;
        private Button cancelButton;
    }
}
