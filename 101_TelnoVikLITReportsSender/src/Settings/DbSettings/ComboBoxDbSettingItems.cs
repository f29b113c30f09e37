/*
 * Combo box type specialised for IMSSqlSettingsControl items.
 */
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings
{
    public class ComboBoxDbSettingItems : ComboBoxUserFriendly<IMSSqlSettingsControl>
    {
    }
}
