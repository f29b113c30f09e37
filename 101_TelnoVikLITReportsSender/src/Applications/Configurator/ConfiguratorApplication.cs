/*
 * Application entry that ignores its command-line arguments, opens the configurator's accounts
 * form over the given parent, and always returns true.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Applications.Configurator
{
	public class ConfiguratorApplication : Application
	{
		public ConfiguratorApplication(IConfiguratorRunner configuratorRunner)
		{
			this.configuratorRunner = configuratorRunner;
		}

		public override bool ShowForm(string[] args, Form parent)
		{
			configuratorRunner.ShowAccountsForm(parent);
			return true;
		}

		private readonly IConfiguratorRunner configuratorRunner;
	}
}
