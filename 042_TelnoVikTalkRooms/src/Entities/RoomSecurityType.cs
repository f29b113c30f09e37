/*
 * Room access protection choices: either no protection or a PIN code.
 */
using Backyard.Data.Attributes;


namespace TelnoVik.Talk.Rooms.Entities
{
    public enum RoomSecurityType
    {
        None = 0,
        PinCode = 1
    }
}
