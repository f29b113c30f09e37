/*
 * Enumerates the input restriction levels, numbered from one rather than zero.
 */
namespace TelnoVik.Talk.Rooms.Entities
{
    public enum InputPolicy
    {
        None = 1,
        Muted = 2,
        Disabled = 3
    }
}
