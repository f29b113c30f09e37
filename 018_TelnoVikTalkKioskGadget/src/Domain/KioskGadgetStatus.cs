/*
 * Gadget states; NotActivated is the zero value and is set by Create and Unlink.
 */
namespace TelnoVik.Talk.Kiosk.Gadget.Domain
{
    public enum KioskGadgetStatus
    {
        NotActivated,
        Active,
        Unavailable,
        Blocked
    }
}
