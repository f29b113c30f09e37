using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.SfrReport
{
	public partial class SfrSearchViewStandart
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
		    this.comboBoxStatus = new TelnoVik.LIT.ReportsSender.Views.Search.SfrReport.ComboBoxSfrReportDCStatus();
		    this.labelStatus = new System.Windows.Forms.Label();
		    this.labelOrganization = new System.Windows.Forms.Label();
		    this.sfrRegNumberFilterControl = new TelnoVik.LIT.ReportsSender.Views.Search.SfrReport.SfrRegNumberFilter();
		    this.comboBoxUpfrCode = new System.Windows.Forms.ComboBox();
		    this.labelCodUpfr = new System.Windows.Forms.Label();
		    this.archiveOptionComboBox = new TelnoVik.LIT.ReportsSender.Views.Search.Standart.ComboBoxArchiveOption();
		    this.SuspendLayout();
		    // 
		    // comboBoxStatus
		    // 
		    this.comboBoxStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
		    this.comboBoxStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		    this.comboBoxStatus.Location = new System.Drawing.Point(104, 72);
		    this.comboBoxStatus.Name = "comboBoxStatus";
		    this.comboBoxStatus.Size = new System.Drawing.Size(153, 21);
		    this.comboBoxStatus.TabIndex = 20;
		    // 
		    // labelStatus
		    // 
		    this.labelStatus.Location = new System.Drawing.Point(3, 75);
		    this.labelStatus.Name = "labelStatus";
		    this.labelStatus.Size = new System.Drawing.Size(89, 16);
		    this.labelStatus.TabIndex = 45;
		    this.labelStatus.Text = "Статус:";
		    // 
		    // labelOrganization
		    // 
		    this.labelOrganization.Location = new System.Drawing.Point(3, 30);
		    this.labelOrganization.Name = "labelOrganization";
		    this.labelOrganization.Size = new System.Drawing.Size(89, 16);
		    this.labelOrganization.TabIndex = 47;
		    this.labelOrganization.Text = "Организация:";
		    // 
		    // sfrRegNumberFilterControl
		    // 
		    this.sfrRegNumberFilterControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
		    this.sfrRegNumberFilterControl.Location = new System.Drawing.Point(104, 28);
		    this.sfrRegNumberFilterControl.Margin = new System.Windows.Forms.Padding(0);
		    this.sfrRegNumberFilterControl.Name = "sfrRegNumberFilterControl";
		    this.sfrRegNumberFilterControl.Size = new System.Drawing.Size(153, 38);
		    this.sfrRegNumberFilterControl.TabIndex = 15;
		    // 
		    // comboBoxUpfrCode
		    // 
		    this.comboBoxUpfrCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
		    this.comboBoxUpfrCode.FormatString = "N0";
		    this.comboBoxUpfrCode.Location = new System.Drawing.Point(104, 99);
		    this.comboBoxUpfrCode.Name = "comboBoxUpfrCode";
		    this.comboBoxUpfrCode.Size = new System.Drawing.Size(153, 21);
		    this.comboBoxUpfrCode.TabIndex = 25;
		    this.comboBoxUpfrCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
		    // 
		    // labelCodUpfr
		    // 
		    this.labelCodUpfr.Location = new System.Drawing.Point(3, 102);
		    this.labelCodUpfr.Name = "labelCodUpfr";
		    this.labelCodUpfr.Size = new System.Drawing.Size(89, 16);
		    this.labelCodUpfr.TabIndex = 50;
		    this.labelCodUpfr.Text = "Код КО:";
		    // 
		    // archiveOptionComboBox
		    // 
		    this.archiveOptionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
		    this.archiveOptionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		    this.archiveOptionComboBox.Location = new System.Drawing.Point(104, 1);
		    this.archiveOptionComboBox.MaxDropDownItems = 15;
		    this.archiveOptionComboBox.Name = "archiveOptionComboBox";
		    this.archiveOptionComboBox.Size = new System.Drawing.Size(153, 21);
		    this.archiveOptionComboBox.TabIndex = 10;
		    // 
		    // SfrSearchViewStandart
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.Controls.Add(this.archiveOptionComboBox);
		    this.Controls.Add(this.comboBoxUpfrCode);
		    this.Controls.Add(this.labelCodUpfr);
		    this.Controls.Add(this.sfrRegNumberFilterControl);
		    this.Controls.Add(this.labelOrganization);
		    this.Controls.Add(this.comboBoxStatus);
		    this.Controls.Add(this.labelStatus);
		    this.Name = "SfrSearchViewStandart";
		    this.Controls.SetChildIndex(this.labelStatus, 0);
		    this.Controls.SetChildIndex(this.comboBoxStatus, 0);
		    this.Controls.SetChildIndex(this.labelOrganization, 0);
		    this.Controls.SetChildIndex(this.sfrRegNumberFilterControl, 0);
		    this.Controls.SetChildIndex(this.labelCodUpfr, 0);
		    this.Controls.SetChildIndex(this.comboBoxUpfrCode, 0);
		    this.Controls.SetChildIndex(this.archiveOptionComboBox, 0);
		    this.ResumeLayout(false);
		    this.PerformLayout();
		}

		#endregion

		private ComboBoxSfrReportDCStatus comboBoxStatus;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Label labelOrganization;
		private SfrRegNumberFilter sfrRegNumberFilterControl;
		private System.Windows.Forms.ComboBox comboBoxUpfrCode;
		private System.Windows.Forms.Label labelCodUpfr;
		private ComboBoxArchiveOption archiveOptionComboBox;
	}
}
