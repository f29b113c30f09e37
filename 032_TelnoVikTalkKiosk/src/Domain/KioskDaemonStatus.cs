/*
 * Daemon states; NotActivated is the zero value and so the default.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public enum KioskDaemonStatus
    {
        NotActivated,
        Active,
        Inactive,
        Blocked
    }
}
