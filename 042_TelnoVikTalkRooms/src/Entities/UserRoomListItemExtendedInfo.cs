/*
 * Carries extra data for a new room-list item, currently only its default title.
 */
namespace TelnoVik.Talk.Rooms.Entities;

public class UserRoomListItemExtendedInfo
{
    public string DefaultTitle { get; set; } = default!;
}
