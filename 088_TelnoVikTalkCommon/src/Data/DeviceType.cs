/*
 * Device kinds. Unknown is -1, so the zero default is Personal, not Unknown.
 */
namespace TelnoVik.Talk.Common.Data
{
    public enum DeviceType
    {
        Unknown = -1,
        Personal = 0,
        Kiosk = 1,
        Controller = 2,
        Panel = 3,
        AdminController = 4,
        DynamicController = 5
    }
}
