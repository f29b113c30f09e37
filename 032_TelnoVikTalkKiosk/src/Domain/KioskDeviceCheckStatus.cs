/*
 * Device check outcomes; Unknown is the zero value and so the default.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public enum KioskDeviceCheckStatus
    {
        Unknown,
        Ok,
        Failed
    }
}
