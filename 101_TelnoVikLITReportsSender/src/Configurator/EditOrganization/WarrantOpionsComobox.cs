/*
 * Fills a combo box with three labelled choices mapped to NeedWarrantState values: needed (Yes),
 * not needed (No), or decided automatically (Server).
 */
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public class WarrantOpionsComobox : ComboBoxUserFriendly<NeedWarrantState>
    {
        public WarrantOpionsComobox()
        {
            Add("Нужна", NeedWarrantState.Yes);
            Add("Не нужна", NeedWarrantState.No);
            Add("Определять автоматически", NeedWarrantState.Server);
        }
    }
}
