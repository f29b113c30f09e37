/*
 * Video options for a kiosk, all optional. They are built only through Create, because the
 * constructor is internal and the setters are private. Create leaves any omitted option null, so a
 * call with no arguments yields an object with every field null. Afterwards only the preferred
 * camera and video-capture device can change, together, through the internal UpdatePreferred. Both
 * are overwritten even when null is passed.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskVideoSettings
    {
        internal KioskVideoSettings()
        {
        }

        public bool? WideCamera { get; private set; }
        public bool? StartMuted { get; private set; }
        public int? RecvVideoQuality { get; private set; }
        public int? SendVideoQuality { get; private set; }

        public bool? BindToPPI { get; private set; }

        public KioskDevice PreferredCamera { get; private set; }
        public KioskDevice PreferredVideoCapture { get; private set; }

        public static KioskVideoSettings Create(bool? wideCamera = null, bool? bindToPpi = null, int? recvVideoQuality = null, int? sendVideoQuality = null, bool? startMuted = null, KioskDevice preferredCamera = null, KioskDevice preferredVideoCapture = null)
        {
            return new KioskVideoSettings
                   {
                       WideCamera = wideCamera,
                       BindToPPI = bindToPpi,
                       RecvVideoQuality = recvVideoQuality,
                       SendVideoQuality = sendVideoQuality,
                       StartMuted = startMuted,
                       PreferredCamera = preferredCamera,
                       PreferredVideoCapture = preferredVideoCapture,
                   };
        }

        internal void UpdatePreferred(KioskDevice preferredCamera, KioskDevice preferredVideoCapture)
        {
            PreferredCamera = preferredCamera;
            PreferredVideoCapture = preferredVideoCapture;
        }
    }
}
