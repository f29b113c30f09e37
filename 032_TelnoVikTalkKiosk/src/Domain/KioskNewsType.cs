/*
 * Kinds of kiosk news; Unknown is the zero value and so the default.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public enum KioskNewsType
    {
        Unknown,
        Info,
        Warning
    }
}
