/*
 * Shows the network connection dialog, filled from the shared core settings singleton. On OK it
 * writes back the timeout and proxy values and saves. All other settings stay as they were, and
 * any result other than OK discards the dialog's changes.
 */
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.ReportsSender.Settings.ConnectionSettings;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class ShowConnectionSettingsDialogAction : DialogMainFormAction
    {
        public ShowConnectionSettingsDialogAction(Form parentForm, IEmbargoDetector embargoDetector)
            : base(parentForm, "Параметры сетевого подключения", "Параметры сетевого подключения", embargoDetector)
        {
        }

        protected override void ExecuteInternal()
        {
            var connectionSettingsDialog = new ConnectionSettingsDialog();
            var settingsProvider = KELiteCoreSettingsProvider.Instance;
            var settings = settingsProvider.Settings;
            connectionSettingsDialog.InitDialog(settings);
            if(connectionSettingsDialog.ShowDialog(ParentForm) == DialogResult.OK)
            {
                var connectionSetting = connectionSettingsDialog.GetConnectionSettings();
                // The values come from a separate settings object returned by the dialog. They are
                // written into the live provider settings before Save persists them.
                settingsProvider.Settings.Advanced.Timeout = connectionSetting.Advanced.Timeout;
                settingsProvider.Settings.Proxy.CopyFrom(connectionSetting.Proxy);
                settingsProvider.Save();
            }
        }
    }
}
