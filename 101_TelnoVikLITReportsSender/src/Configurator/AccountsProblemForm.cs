/*
 * Dialog that shows a caller-supplied message beside the large main icon, with a help link to
 * account creation; the fill-in button closes it as OK, while the designer-set cancel button
 * returns Cancel.
 */
using System;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Configurator
{
	public partial class AccountsProblemForm : Form
	{
		public AccountsProblemForm()
		{
			InitializeComponent();
			pictureBox.Image = ReportsSenderImagesAccessor.MainIcon.ExtraLarge;
			InitHelp();
		}

		private void InitHelp()
		{
			helpRunner.HelpLink = HelpTopics.CreateAccount;
		}

		[NotNull]
		public string Message
		{
			get { return messageLabel.Text; }
			// Replaces the top label, which spans all three layout columns and auto-sizes.
			set { messageLabel.Text = value; }
		}

		private void runConfiguratorButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}
	}
}
