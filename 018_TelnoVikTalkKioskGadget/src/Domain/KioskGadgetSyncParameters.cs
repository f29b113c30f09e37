/*
 * Values a gadget reports when syncing: its machine name, version and front version.
 */
namespace TelnoVik.Talk.Kiosk.Gadget.Domain
{
    public class KioskGadgetSyncParameters
    {
        public string MachineName { get; set; }
        public string Version { get; set; }
        public string FrontVersion { get; set; }
    }
}
