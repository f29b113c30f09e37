namespace TelnoVik.LIT.ReportsSender.Views
{
    partial class DocumentSignaturesView
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel = new TelnoVik.LIT.ReportsSender.Gui.FlickerFreeControls.FlickerFreeTableLayoutPanel();
            this.signaturesTableLayoutPanel = new TelnoVik.LIT.ReportsSender.Gui.FlickerFreeControls.FlickerFreeTableLayoutPanel();
            this.expandTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.certificateIconLabel = new TelnoVik.LIT.ReportsSender.Gui.ClearTypeLabel();
            this.signaturesLabel = new TelnoVik.LIT.ReportsSender.Gui.ClearTypeLabel();
            this.arrowIconLabel = new TelnoVik.LIT.ReportsSender.Gui.ClearTypeLinkLabel();
            this.tableLayoutPanel.SuspendLayout();
            this.expandTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.expandTableLayoutPanel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.signaturesTableLayoutPanel, 0, 1);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(207, 26);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // signaturesTableLayoutPanel
            // 
            this.signaturesTableLayoutPanel.AutoSize = true;
            this.signaturesTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.signaturesTableLayoutPanel.ColumnCount = 2;
            this.signaturesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.signaturesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.signaturesTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.signaturesTableLayoutPanel.Location = new System.Drawing.Point(0, 26);
            this.signaturesTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.signaturesTableLayoutPanel.Name = "signaturesTableLayoutPanel";
            this.signaturesTableLayoutPanel.RowCount = 1;
            this.signaturesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.signaturesTableLayoutPanel.Size = new System.Drawing.Size(207, 1);
            this.signaturesTableLayoutPanel.TabIndex = 3;
            // 
            // expandTableLayoutPanel
            // 
            this.expandTableLayoutPanel.AutoSize = true;
            this.expandTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.expandTableLayoutPanel.ColumnCount = 3;
            this.expandTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.expandTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.expandTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.expandTableLayoutPanel.Controls.Add(this.certificateIconLabel, 0, 0);
            this.expandTableLayoutPanel.Controls.Add(this.signaturesLabel, 1, 0);
            this.expandTableLayoutPanel.Controls.Add(this.arrowIconLabel, 2, 0);
            this.expandTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.expandTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.expandTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.expandTableLayoutPanel.Name = "expandTableLayoutPanel";
            this.expandTableLayoutPanel.RowCount = 1;
            this.expandTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.expandTableLayoutPanel.Size = new System.Drawing.Size(207, 13);
            this.expandTableLayoutPanel.TabIndex = 1;
            // 
            // certificateIconLabel
            // 
            this.certificateIconLabel.AutoSize = true;
            this.certificateIconLabel.Location = new System.Drawing.Point(0, 0);
            this.certificateIconLabel.Margin = new System.Windows.Forms.Padding(0);
            this.certificateIconLabel.Name = "certificateIconLabel";
            this.certificateIconLabel.Size = new System.Drawing.Size(35, 13);
            this.certificateIconLabel.TabIndex = 0;
            this.certificateIconLabel.Text = "Q";
            this.certificateIconLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // signaturesLabel
            // 
            this.signaturesLabel.AutoSize = true;
            this.signaturesLabel.Location = new System.Drawing.Point(35, 0);
            this.signaturesLabel.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.signaturesLabel.Name = "signaturesLabel";
            this.signaturesLabel.Size = new System.Drawing.Size(137, 13);
            this.signaturesLabel.TabIndex = 2;
            this.signaturesLabel.Text = "Подписи под документом";
            this.signaturesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.signaturesLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.signaturesLabel.Click += new System.EventHandler(this.ExpandSignaturesSwitch_Click);
            // 
            // arrowIconLabel
            // 
            this.arrowIconLabel.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            this.arrowIconLabel.AutoSize = true;
            this.arrowIconLabel.Location = new System.Drawing.Point(172, 0);
            this.arrowIconLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.arrowIconLabel.LinkColor = System.Drawing.SystemColors.ControlText;
            this.arrowIconLabel.Margin = new System.Windows.Forms.Padding(0);
            this.arrowIconLabel.Name = "arrowIconLabel";
            this.arrowIconLabel.Size = new System.Drawing.Size(35, 13);
            this.arrowIconLabel.TabIndex = 1;
            this.arrowIconLabel.TabStop = true;
            this.arrowIconLabel.Text = "V";
            this.arrowIconLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.arrowIconLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.arrowIconLabel.Click += new System.EventHandler(this.ExpandSignaturesSwitch_Click);
            this.arrowIconLabel.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.arrowIconLabel_PreviewKeyDown);
            // 
            // DocumentSignaturesView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "DocumentSignaturesView";
            this.Size = new System.Drawing.Size(207, 26);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.expandTableLayoutPanel.ResumeLayout(false);
            this.expandTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TelnoVik.LIT.ReportsSender.Gui.FlickerFreeControls.FlickerFreeTableLayoutPanel signaturesTableLayoutPanel;
        private TelnoVik.LIT.ReportsSender.Gui.FlickerFreeControls.FlickerFreeTableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TableLayoutPanel expandTableLayoutPanel;
        private TelnoVik.LIT.ReportsSender.Gui.ClearTypeLabel certificateIconLabel;
        private TelnoVik.LIT.ReportsSender.Gui.ClearTypeLabel signaturesLabel;
        private TelnoVik.LIT.ReportsSender.Gui.ClearTypeLinkLabel arrowIconLabel;
    }
}
