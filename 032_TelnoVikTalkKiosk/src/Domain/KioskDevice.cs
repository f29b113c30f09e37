/*
 * A device as an id plus a display label. It is used for the cameras, microphones and speakers a
 * kiosk lists, and as the base of screen devices.
 */
using MongoDB.Bson.Serialization;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskDevice
    {
        public KioskDevice()
        {
        }

        public KioskDevice(string deviceId, string label)
        {
            Label = label;
            DeviceId = deviceId;
        }

        public string Label { get; private set; }

        public string DeviceId { get; private set; }
    }
}
