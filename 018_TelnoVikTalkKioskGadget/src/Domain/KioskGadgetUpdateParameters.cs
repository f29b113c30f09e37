/*
 * Editable gadget fields, matching the arguments of KioskGadget.Update.
 */
namespace TelnoVik.Talk.Kiosk.Gadget.Domain
{
    public class KioskGadgetUpdateParameters
    {
        public KioskGadgetType Type { get; set; }
        public string Title { get; set; }
        public string[] WallpaperKeys { get; set; }
    }
}
