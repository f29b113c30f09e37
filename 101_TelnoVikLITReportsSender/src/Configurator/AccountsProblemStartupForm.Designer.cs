namespace TelnoVik.LIT.ReportsSender.Configurator
{
	public partial class AccountsProblemStartupForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox;

		private System.Windows.Forms.Label messageBlock1Label;
		private System.Windows.Forms.Label messageBlock2Label;
		private System.Windows.Forms.Label messageBlock3Label;
		private TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls.HelpRunner helpRunner;
		private System.Windows.Forms.Label messageBlock4Label;
		private TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls.HelpRunner hintHelpRunner;
		private System.Windows.Forms.Label messageBlock5Label;
		private System.Windows.Forms.LinkLabel helpLinkLabel;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button runConfiguratorButton;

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
			System.ComponentModel.ComponentResourceManager resources=new System.ComponentModel.ComponentResourceManager(typeof(AccountsProblemStartupForm));
			this.pictureBox=new System.Windows.Forms.PictureBox();
			this.messageBlock1Label=new System.Windows.Forms.Label();
			this.messageBlock2Label=new System.Windows.Forms.Label();
			this.messageBlock3Label=new System.Windows.Forms.Label();
			this.helpRunner=new TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls.HelpRunner();
			this.messageBlock4Label=new System.Windows.Forms.Label();
			this.hintHelpRunner=new TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls.HelpRunner();
			this.messageBlock5Label=new System.Windows.Forms.Label();
			this.helpLinkLabel=new System.Windows.Forms.LinkLabel();
			this.cancelButton=new System.Windows.Forms.Button();
			this.runConfiguratorButton=new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.BackColor=System.Drawing.SystemColors.Control;
			this.pictureBox.Location=new System.Drawing.Point(5, 20);
			this.pictureBox.Name="pictureBox";
			this.pictureBox.Size=new System.Drawing.Size(128, 128);
			this.pictureBox.TabIndex=0;
			this.pictureBox.TabStop=false;
			// 
			// messageBlock1Label
			// 
			this.messageBlock1Label.AutoSize=true;
			this.messageBlock1Label.Location=new System.Drawing.Point(145, 20);
			this.messageBlock1Label.Margin=new System.Windows.Forms.Padding(0);
			this.messageBlock1Label.Name="messageBlock1Label";
			this.messageBlock1Label.Size=new System.Drawing.Size(367, 52);
			this.messageBlock1Label.TabIndex=1;
			this.messageBlock1Label.Text=resources.GetString("messageBlock1Label.Text");
			// 
			// messageBlock2Label
			// 
			this.messageBlock2Label.AutoSize=true;
			this.messageBlock2Label.Location=new System.Drawing.Point(145, 89);
			this.messageBlock2Label.Margin=new System.Windows.Forms.Padding(0);
			this.messageBlock2Label.Name="messageBlock2Label";
			this.messageBlock2Label.Size=new System.Drawing.Size(345, 13);
			this.messageBlock2Label.TabIndex=2;
			this.messageBlock2Label.Text="Чтобы отправлять и получать документы, заполните информацию";
			// 
			// messageBlock3Label
			// 
			this.messageBlock3Label.AutoSize=true;
			this.messageBlock3Label.Location=new System.Drawing.Point(145, 103);
			this.messageBlock3Label.Margin=new System.Windows.Forms.Padding(0);
			this.messageBlock3Label.Name="messageBlock3Label";
			this.messageBlock3Label.Size=new System.Drawing.Size(90, 13);
			this.messageBlock3Label.TabIndex=3;
			this.messageBlock3Label.Text="о пользователе.";
			// 
			// helpRunner
			// 
			this.helpRunner.AutoSize=true;
			this.helpRunner.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.helpRunner.HelpLink=null;
			this.helpRunner.Location=new System.Drawing.Point(235, 103);
			this.helpRunner.Margin=new System.Windows.Forms.Padding(0);
			this.helpRunner.Name="helpRunner";
			this.helpRunner.Size=new System.Drawing.Size(11, 11);
			this.helpRunner.TabIndex=4;
			this.helpRunner.TabStop=false;
			// 
			// messageBlock4Label
			// 
			this.messageBlock4Label.AutoSize=true;
			this.messageBlock4Label.Location=new System.Drawing.Point(145, 134);
			this.messageBlock4Label.Margin=new System.Windows.Forms.Padding(0);
			this.messageBlock4Label.Name="messageBlock4Label";
			this.messageBlock4Label.Size=new System.Drawing.Size(43, 13);
			this.messageBlock4Label.TabIndex=5;
			this.messageBlock4Label.Text="Значок";
			// 
			// hintHelpRunner
			// 
			this.hintHelpRunner.AutoSize=true;
			this.hintHelpRunner.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.hintHelpRunner.HelpLink=null;
			this.hintHelpRunner.Location=new System.Drawing.Point(188, 134);
			this.hintHelpRunner.Margin=new System.Windows.Forms.Padding(0);
			this.hintHelpRunner.Name="hintHelpRunner";
			this.hintHelpRunner.Size=new System.Drawing.Size(11, 11);
			this.hintHelpRunner.TabIndex=6;
			this.hintHelpRunner.TabStop=false;
			// 
			// messageBlock5Label
			// 
			this.messageBlock5Label.AutoSize=true;
			this.messageBlock5Label.Location=new System.Drawing.Point(202, 134);
			this.messageBlock5Label.Margin=new System.Windows.Forms.Padding(0);
			this.messageBlock5Label.Name="messageBlock5Label";
			this.messageBlock5Label.Size=new System.Drawing.Size(128, 13);
			this.messageBlock5Label.TabIndex=7;
			this.messageBlock5Label.Text="откроет нужный раздел";
			// 
			// helpLinkLabel
			// 
			this.helpLinkLabel.AutoSize=true;
			this.helpLinkLabel.LinkArea=new System.Windows.Forms.LinkArea(0, 24);
			this.helpLinkLabel.Location=new System.Drawing.Point(329, 134);
			this.helpLinkLabel.Margin=new System.Windows.Forms.Padding(0);
			this.helpLinkLabel.Name="helpLinkLabel";
			this.helpLinkLabel.Size=new System.Drawing.Size(150, 17);
			this.helpLinkLabel.TabIndex=8;
			this.helpLinkLabel.TabStop=true;
			this.helpLinkLabel.Text="руководства пользователя.";
			this.helpLinkLabel.UseCompatibleTextRendering=true;
			this.helpLinkLabel.LinkClicked+=new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.helpLinkLabel_LinkClicked);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult=System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location=new System.Drawing.Point(309, 165);
			this.cancelButton.Name="cancelButton";
			this.cancelButton.Size=new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex=2;
			this.cancelButton.Text="Отложить";
			this.cancelButton.UseVisualStyleBackColor=true;
			// 
			// runConfiguratorButton
			// 
			this.runConfiguratorButton.Location=new System.Drawing.Point(148, 165);
			this.runConfiguratorButton.Name="runConfiguratorButton";
			this.runConfiguratorButton.Size=new System.Drawing.Size(155, 23);
			this.runConfiguratorButton.TabIndex=1;
			this.runConfiguratorButton.Text="Заполнить информацию";
			this.runConfiguratorButton.UseVisualStyleBackColor=true;
			this.runConfiguratorButton.Click+=new System.EventHandler(this.runConfiguratorButton_Click);
			// 
			// AccountsProblemStartupForm
			// 
			this.AutoScaleDimensions=new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize=new System.Drawing.Size(574, 210);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.runConfiguratorButton);
			this.Controls.Add(this.helpLinkLabel);
			this.Controls.Add(this.messageBlock5Label);
			this.Controls.Add(this.hintHelpRunner);
			this.Controls.Add(this.messageBlock4Label);
			this.Controls.Add(this.helpRunner);
			this.Controls.Add(this.messageBlock3Label);
			this.Controls.Add(this.messageBlock2Label);
			this.Controls.Add(this.messageBlock1Label);
			this.Controls.Add(this.pictureBox);
			this.FormBorderStyle=System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox=false;
			this.MinimizeBox=false;
			this.Name="AccountsProblemStartupForm";
			this.ShowIcon=false;
			this.StartPosition=System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text="Пользователи и организации";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
