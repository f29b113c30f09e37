/*
 * Runs the updater, optionally after letting the user edit the database settings first.
 */
using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.ReportsSender.Settings.DbSettings;

namespace TelnoVik.LIT.ReportsSender.Applications
{
	public class UpdateApplication : Application
	{
		public override bool ShowForm(string[] args, Form parent)
		{
			// This is a whole-argument, case-insensitive match: "/showdbsettings=1" opens the
			// dialog, while "/ShowDbSettings=0" does not.
			if(Array.Exists(args, arg => stringComparer.Equals(arg, "/ShowDbSettings=1")))
			{
				ShowDbSettingsDialog(parent);
			}
			// Either "--passive" or "-p" turns on passive mode.
			bool runUpdatesInPassiveMode = Array.Exists(args, arg => stringComparer.Equals(arg, "--passive") || stringComparer.Equals(arg, "-p"));
			UpdatesRunner.Run(null, runUpdatesInPassiveMode, null);
			return true;
		}

		private void ShowDbSettingsDialog(Form parent)
		{
			var coreSettingsProvider = KELiteCoreSettingsProvider.Instance;
			var dbSettings = coreSettingsProvider.Settings.MsSqlDbSetting;
			// Table creation is switched off for this dialog.
			var dlg = new DbSettingsDialog(dbSettings)
				{
					DoCreateTables = false
				};
			// The settings are applied and saved only when the user confirms with OK; cancelling
			// leaves them untouched.
			if(dlg.ShowDialog(parent) == DialogResult.OK)
			{
				dbSettings.Update(dlg.GetDbSettingsFromUI());
				coreSettingsProvider.Save();
			}
		}

		private static readonly StringComparer stringComparer = StringComparer.OrdinalIgnoreCase;
	}
}
