/*
 * Application entry that ignores its arguments, opens the create-account form through the
 * configurator runner over the given parent, and always returns true.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Applications.Configurator
{
	public class CreateAccountApplication : Application
	{
		public CreateAccountApplication(IConfiguratorRunner configuratorRunner)
		{
			this.configuratorRunner = configuratorRunner;
		}

		public override bool ShowForm(string[] args, Form parent)
		{
			configuratorRunner.ShowCreateAccountForm(parent);
			return true;
		}

		private readonly IConfiguratorRunner configuratorRunner;
	}
}
