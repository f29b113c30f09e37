/*
 * Kinds of entries in a user's room list; only Favorite exists.
 */
namespace TelnoVik.Talk.Rooms.Entities
{
    public enum UserRoomListItemType
    {
        Favorite = 2
    }
}
