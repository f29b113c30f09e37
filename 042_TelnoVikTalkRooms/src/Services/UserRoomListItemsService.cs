/*
 * Keeps per-user favorite room entries in a repository. Adding skips a room whose name already
 * appears among the user's favorites, and removal deletes every matching favorite entry.
 */
using Backyard.Data.Extensions;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.Rooms.Services;

public class UserRoomListItemsService : IUserRoomListItemsService, IDisposable
{
    public UserRoomListItemsService(IExtendedRepository<UserRoomListItem> rooms)
    {
        _rooms = rooms;
    }

    public async Task MakeFavorite(UserRef userRef, Room room)
    {
        var rooms = await GetFavorites(userRef);
        // Matches on room name only, after loading the user's whole favorite list.
        if (rooms.Any(r => r.RoomName == room.RoomName))
            return;
        var item = UserRoomListItem.CreateNew(userRef, room.DomainId, room.RoomName, UserRoomListItemType.Favorite);
        await _rooms.TryAdd(item);
    }

    public async Task<UserRoomListItem[]> GetFavorites(UserRef userRef)
        => await _rooms.GetAll().Where(r => r.UserRef.Id == userRef.Id && r.ListItemType == UserRoomListItemType.Favorite).ToArrayAsync();

    public async Task UnFavorite(UserRef userRef, Room room)
    {
        var favoriteRooms = _rooms.GetAll().Where(r => r.UserRef.Id == userRef.Id && r.RoomName == room.RoomName && r.ListItemType == UserRoomListItemType.Favorite);
        // Deletes all matches at once, so duplicate entries for the same room are removed
        // together.
        await _rooms.DeleteAllAsync(favoriteRooms);
    }

    public void Dispose()
    {
        _tokenSource.Cancel();
    }

    private readonly IExtendedRepository<UserRoomListItem> _rooms;
    private readonly CancellationTokenSource _tokenSource = new();
}
