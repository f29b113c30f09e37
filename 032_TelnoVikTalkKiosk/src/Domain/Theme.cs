/*
 * Kiosk colour theme; Light is the zero value and so the default.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public enum Theme
    {
        Light,
        Dark
    }
}
