/*
 * Startup dialog with a huge main icon, fixed explanatory text and two help runners, one for
 * account creation and one using the locally configured help address; the fill-in button returns
 * OK, the designer-set cancel button Cancel.
 */
using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;
using TelnoVik.LIT.KELite.Tools.LocalInformation;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Configurator
{
	public partial class AccountsProblemStartupForm : Form
	{
		public AccountsProblemStartupForm()
		{
			InitializeComponent();
			pictureBox.Image = ReportsSenderImagesAccessor.MainIcon.Huge;
			InitHelp();
		}

		private void InitHelp()
		{
			helpRunner.HelpLink = HelpTopics.CreateAccount;
			var localInformation = new LocalInformationProvider().Settings;
			// An empty HelpUrl is stored as null rather than as an empty string.
			hintHelpRunner.HelpLink = string.IsNullOrEmpty(localInformation.HelpUrl) ? null : localInformation.HelpUrl;
		}

		private void runConfiguratorButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The link label opens whatever target the hint help runner holds.
		/// </summary>
		private void helpLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			hintHelpRunner.ShowHelp();
		}
	}
}
