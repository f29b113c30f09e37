/*
 * Devices chosen for a kiosk: microphone, speaker, camera, video capture and the embedded
 * controller screen.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskPreferredDevices
    {
        public KioskDevice PreferredMic { get; set; }
        public KioskDevice PreferredSpeaker { get; set; }
        public KioskDevice PreferredCamera { get; set; }
        public KioskDevice PreferredVideoCapture { get; set; }
        public KioskDevice EmbeddedControllerScreen { get; set; }
    }
}
