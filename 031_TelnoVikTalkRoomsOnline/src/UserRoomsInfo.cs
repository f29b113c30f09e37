/*
 * Pairs one user id with the names of rooms, as returned by GetUsersActiveRooms.
 */
namespace TelnoVik.Talk.Rooms.Online
{
    public class UserRoomsInfo
    {
        public string UserId { get; init; }
        public string[] RoomNames { get; init; }
    }
}
