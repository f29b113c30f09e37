/*
 * Extends a device with whether the screen is primary and what touch support it has. Both are
 * get-only, so only the four-argument constructor sets them, and they stay at their defaults after
 * the empty one.
 */
using TelnoVik.Talk.Common.Data;
using TelnoVik.Talk.Kiosk.Domain;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskScreenDevice : KioskDevice
    {
        public KioskScreenDevice()
        {
        }

        public KioskScreenDevice(string deviceId, string label, bool primary, DeviceTouchSupport touchSupport)
            : base(deviceId, label)
        {
            Primary = primary;
            TouchSupport = touchSupport;
        }

        public bool Primary { get; }

        public DeviceTouchSupport TouchSupport { get; }
    }
}
