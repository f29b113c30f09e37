namespace TelnoVik.LIT.ReportsSender.FeatureNotificationForms
{
    partial class Nds2015NotificationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.FlowLayoutPanel flowLayout;
        private System.Windows.Forms.Label labelCaption;
        private System.Windows.Forms.Label labelText1;
        private System.Windows.Forms.Label labelSubCaption;
        private System.Windows.Forms.Label labelText2;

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
            this.flowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.labelCaption = new System.Windows.Forms.Label();
            this.labelText1 = new System.Windows.Forms.Label();
            this.labelSubCaption = new System.Windows.Forms.Label();
            this.labelText2 = new System.Windows.Forms.Label();
            this.contentPanel.SuspendLayout();
            this.flowLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // contentPanel
            // 
            this.contentPanel.Controls.Add(this.flowLayout);
            // 
            // flowLayout
            // 
            this.flowLayout.Controls.Add(this.labelCaption);
            this.flowLayout.Controls.Add(this.labelText1);
            this.flowLayout.Controls.Add(this.labelSubCaption);
            this.flowLayout.Controls.Add(this.labelText2);
            this.flowLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayout.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayout.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.flowLayout.Location = new System.Drawing.Point(0, 0);
            this.flowLayout.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayout.Name = "flowLayout";
            this.flowLayout.Size = new System.Drawing.Size(624, 281);
            this.flowLayout.TabIndex = 0;
            // 
            // labelCaption
            // 
            this.labelCaption.AutoSize = true;
            this.labelCaption.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelCaption.Location = new System.Drawing.Point(10, 10);
            this.labelCaption.Margin = new System.Windows.Forms.Padding(10);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new System.Drawing.Size(85, 19);
            this.labelCaption.TabIndex = 0;
            this.labelCaption.Text = "Заголовок";
            // 
            // labelText1
            // 
            this.labelText1.AutoSize = true;
            this.labelText1.Location = new System.Drawing.Point(10, 39);
            this.labelText1.Margin = new System.Windows.Forms.Padding(10, 0, 10, 10);
            this.labelText1.Name = "labelText1";
            this.labelText1.Size = new System.Drawing.Size(63, 14);
            this.labelText1.TabIndex = 1;
            this.labelText1.Text = "Описание";
            // 
            // labelSubCaption
            // 
            this.labelSubCaption.AutoSize = true;
            this.labelSubCaption.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelSubCaption.Location = new System.Drawing.Point(10, 63);
            this.labelSubCaption.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.labelSubCaption.Name = "labelSubCaption";
            this.labelSubCaption.Size = new System.Drawing.Size(98, 14);
            this.labelSubCaption.TabIndex = 2;
            this.labelSubCaption.Text = "Подзаголовок";
            // 
            // labelText2
            // 
            this.labelText2.AutoSize = true;
            this.labelText2.Location = new System.Drawing.Point(10, 77);
            this.labelText2.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.labelText2.Name = "labelText2";
            this.labelText2.Size = new System.Drawing.Size(129, 14);
            this.labelText2.TabIndex = 3;
            this.labelText2.Text = "Подробное описание";
            // 
            // Nds2015NotificationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(624, 281);
            this.Name = "Nds2015NotificationForm";
            this.Text = "Отправка отчетов на проверку";
            this.contentPanel.ResumeLayout(false);
            this.flowLayout.ResumeLayout(false);
            this.flowLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
