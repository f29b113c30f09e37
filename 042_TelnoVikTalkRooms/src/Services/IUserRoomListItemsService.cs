/*
 * Declares per-user favorite rooms: marking a room, listing favorites and unmarking a room, each
 * keyed by a UserRef.
 */
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.Rooms.Services;

public interface IUserRoomListItemsService
{
    Task MakeFavorite(UserRef userRef, Room room);
    Task<UserRoomListItem[]> GetFavorites(UserRef userRef);
    Task UnFavorite(UserRef userRef, Room room);
}
