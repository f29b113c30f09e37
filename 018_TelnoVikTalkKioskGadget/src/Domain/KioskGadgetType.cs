/*
 * Gadget kinds; Invalid is the zero value, so an unset type reads as Invalid.
 */
namespace TelnoVik.Talk.Kiosk.Gadget.Domain
{
    public enum KioskGadgetType
    {
        Invalid,
        Tablet,
        Screen
    }
}
