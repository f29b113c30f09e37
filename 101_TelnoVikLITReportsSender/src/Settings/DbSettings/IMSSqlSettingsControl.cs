/*
 * Database settings editor hosted as a WinForms Control: Init takes a DbSetting,
 * GetDbSettingsFromUI builds one from the UI, and StateChanged carries a bool beside the IsOK
 * property.
 */
using System;
using TelnoVik.LIT.KELite.Tools.DbService;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using Control = System.Windows.Forms.Control;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings
{
    public interface IMSSqlSettingsControl
    {
        ServerTypes ServerType { get; }
        string Description { get; }
        void Init(DbSetting dbSetting);
        DbSetting GetDbSettingsFromUI();
        event Action<bool> StateChanged;
        bool IsOK { get; }
        Control Control { get; }
    }
}
