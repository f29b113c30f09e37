/*
 * Input for creating a gadget: the kiosk it belongs to, its type and its wallpaper keys.
 */
namespace TelnoVik.Talk.Kiosk.Gadget.Domain
{
    public class KioskGadgetCreateParameters
    {
        public string KioskId { get; set; }
        public KioskGadgetType Type { get; set; }
        public string[] WallpaperKeys { get; set; }
    }
}
