namespace TelnoVik.LIT.ReportsSender.Configurator
{
	public partial class AccountsProblemForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox;

		private System.Windows.Forms.Button runConfiguratorButton;
		private System.Windows.Forms.Button cancelButton;

		private System.Windows.Forms.Label commonMessageLabel;
		private TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls.HelpRunner helpRunner;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.Label messageLabel;

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.commonMessageLabel=new System.Windows.Forms.Label();
			this.helpRunner=new TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls.HelpRunner();
			this.pictureBox=new System.Windows.Forms.PictureBox();
			this.runConfiguratorButton=new System.Windows.Forms.Button();
			this.cancelButton=new System.Windows.Forms.Button();
			this.tableLayoutPanel=new System.Windows.Forms.TableLayoutPanel();
			this.messageLabel=new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// commonMessageLabel
			// 
			this.commonMessageLabel.AutoSize=true;
			this.commonMessageLabel.BackColor=System.Drawing.SystemColors.Control;
			this.commonMessageLabel.Location=new System.Drawing.Point(0, 13);
			this.commonMessageLabel.Margin=new System.Windows.Forms.Padding(0);
			this.commonMessageLabel.Name="commonMessageLabel";
			this.commonMessageLabel.Size=new System.Drawing.Size(228, 13);
			this.commonMessageLabel.TabIndex=0;
			this.commonMessageLabel.Text="заполните информацию о пользователе.";
			this.commonMessageLabel.TextAlign=System.Drawing.ContentAlignment.TopCenter;
			// 
			// helpRunner
			// 
			this.helpRunner.AutoSize=true;
			this.helpRunner.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.helpRunner.HelpLink=null;
			this.helpRunner.Location=new System.Drawing.Point(228, 13);
			this.helpRunner.Margin=new System.Windows.Forms.Padding(0, 0, 0, 5);
			this.helpRunner.Name="helpRunner";
			this.helpRunner.Size=new System.Drawing.Size(11, 11);
			this.helpRunner.TabIndex=1;
			this.helpRunner.TabStop=false;
			// 
			// pictureBox
			// 
			this.pictureBox.Location=new System.Drawing.Point(20, 30);
			this.pictureBox.Name="pictureBox";
			this.pictureBox.Size=new System.Drawing.Size(48, 48);
			this.pictureBox.TabIndex=1;
			this.pictureBox.TabStop=false;
			// 
			// runConfiguratorButton
			// 
			this.runConfiguratorButton.Location=new System.Drawing.Point(83, 93);
			this.runConfiguratorButton.Name="runConfiguratorButton";
			this.runConfiguratorButton.Size=new System.Drawing.Size(155, 23);
			this.runConfiguratorButton.TabIndex=1;
			this.runConfiguratorButton.Text="Заполнить информацию";
			this.runConfiguratorButton.UseVisualStyleBackColor=true;
			this.runConfiguratorButton.Click+=new System.EventHandler(this.runConfiguratorButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult=System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location=new System.Drawing.Point(244, 93);
			this.cancelButton.Name="cancelButton";
			this.cancelButton.Size=new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex=2;
			this.cancelButton.Text="Отложить";
			this.cancelButton.UseVisualStyleBackColor=true;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount=3;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.helpRunner, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.commonMessageLabel, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.messageLabel, 0, 0);
			this.tableLayoutPanel.Location=new System.Drawing.Point(80, 40);
			this.tableLayoutPanel.Name="tableLayoutPanel";
			this.tableLayoutPanel.RowCount=2;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.Size=new System.Drawing.Size(300, 45);
			this.tableLayoutPanel.TabIndex=3;
			// 
			// messageLabel
			// 
			this.messageLabel.AutoSize=true;
			this.messageLabel.BackColor=System.Drawing.SystemColors.Control;
			this.tableLayoutPanel.SetColumnSpan(this.messageLabel, 3);
			this.messageLabel.Location=new System.Drawing.Point(3, 0);
			this.messageLabel.Margin=new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.messageLabel.Name="messageLabel";
			this.messageLabel.Size=new System.Drawing.Size(49, 13);
			this.messageLabel.TabIndex=2;
			this.messageLabel.Text="Чтобы...";
			this.messageLabel.TextAlign=System.Drawing.ContentAlignment.BottomLeft;
			// 
			// AccountsProblemForm
			// 
			this.AutoScaleDimensions=new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize=new System.Drawing.Size(404, 137);
			this.Controls.Add(this.tableLayoutPanel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.runConfiguratorButton);
			this.Controls.Add(this.pictureBox);
			this.FormBorderStyle=System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox=false;
			this.MinimizeBox=false;
			this.Name="AccountsProblemForm";
			this.ShowIcon=false;
			this.StartPosition=System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text="Заполните информацию";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
