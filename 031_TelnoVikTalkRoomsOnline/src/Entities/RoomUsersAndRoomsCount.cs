/*
 * Immutable pair of counts, room users and rooms, returned by the per-subsystem counting methods.
 */
namespace TelnoVik.Talk.Rooms.Online.Entities
{
    public record RoomUsersAndRoomsCount(int RoomUsersCount, int RoomsCount);
}
