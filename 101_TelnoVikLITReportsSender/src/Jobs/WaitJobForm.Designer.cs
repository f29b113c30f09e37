namespace TelnoVik.LIT.ReportsSender.Jobs {
    partial class WaitJobForm
    {
        private System.Windows.Forms.Label messageLabel;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitJobForm));
            this.messageLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // messageLabel
            // 
            this.messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageLabel.Location = new System.Drawing.Point(8, 8);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(480, 55);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "Дождитесь, пожалуйста, завершения задания {0}.";
            // 
            // WaitJobForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(496, 71);
            this.ControlBox = false;
            this.Controls.Add(this.messageLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitJobForm";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Контур-Экстерн Лайт: завершение работы";
            this.ResumeLayout(false);
        }
    }
}
