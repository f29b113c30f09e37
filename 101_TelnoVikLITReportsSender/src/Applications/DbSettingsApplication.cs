/*
 * Opens a single-instance dialog for editing the MS SQL connection settings held by the core
 * settings singleton. When the dialog closes with OK, its values are copied into the existing
 * setting object, the new data source is logged and the settings are saved. If the dialog has an
 * owner, a message also tells the user to restart the application for the change to take effect.
 */
using System.Windows.Forms;

using log4net;

using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.ReportsSender.Settings.DbSettings;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    public class DbSettingsApplication : SingleApplication
    {
        /// <summary>
        /// The name passed on becomes the mutex name and the command target for the single-instance
        /// check.
        /// </summary>
        public DbSettingsApplication() : base("DbSettings")
        {
        }

        protected override Form GetFormInternal(string[] args)
        {
            var settingsProvider = KELiteCoreSettingsProvider.Instance;
            var dbSetting = settingsProvider.Settings.MsSqlDbSetting;
            var dialog = new DbSettingsDialog(dbSetting);

            dialog.FormClosed += (sender, eventArgs) =>
                {
                    if (dialog.DialogResult == DialogResult.OK)
                    {
                        var newParam = dialog.GetDbSettingsFromUI();
                        // Update changes the object read from the provider in place, so Save below
                        // writes the new values.
                        dbSetting.Update(newParam);
                        log.Info("Database settings changed. New data source is '" + newParam.DataSource + "'");
                        settingsProvider.Save();
                        if (dialog.Owner != null)
                        {
                            MessageBox.Show("Параметры изменены.\nЧтобы изменения вступили в силу, перезапустите\nЭкстерн Лайт",
                                            "Проверка соединения с базой данных",
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Information);
                        }
                    }
                };

            return dialog;
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }
}
