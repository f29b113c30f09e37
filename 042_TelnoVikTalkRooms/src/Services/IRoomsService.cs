/*
 * Declares the room service contract, which extends IRoomGetService with operations on rooms. Most
 * methods that change a room take the Owner making the change and return a Task of Room.
 * DisableSip, EnableRoomSipNumber, SetPinCode and RemovePinCode take no Owner.
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Rooms.Entities;
using TelnoVik.Talk.Rooms.Entities.ChatChannels;
using TelnoVik.Talk.Rooms.Translation.Entities;

namespace TelnoVik.Talk.Rooms.Services;

public interface IRoomsService : IRoomGetService
{
    Task<Room> CreateOrUpdate(Owner owner, Room room);
    /// <summary>
    /// params lets callers pass any number of moderators as separate arguments.
    /// </summary>
    Task<Room> AppendModerators(Owner modifiedBy, Room room, params RoomModerator[] addedModerators);
    Task<Room> RemoveModerator(Owner modifiedBy, Room room, RoomModerator removedModerator);
    Task<Room> AppendChatChannelAllowedUser(Owner modifiedBy, Room room, ChatChannelUserRef user);
    Task<Room> RemovedChatChannelAllowedUser(Owner modifiedBy, Room room, ChatChannelUserRef user);
    Task<Room> UpdateSessionHalls(Owner modifiedBy, Room room, SessionHall[] sessionHalls);
    Task<Room> UpdateSimultaneousTranslation(Owner modifiedBy, Room room, SimultaneousTranslation simultaneousTranslation);
    Task<Room> UpdateAiScenarios(Owner modifiedBy, Room room, string[] scenarioIds);

    Task<Room> DisableSip(Room room);
    Task<Room> EnableRoomSipNumber(Room room);

    Task<IDictionary<string, Room>> GetByNames(string domainId, string[] roomNames, string? query);
    /// <summary>
    /// Callers may omit the cancellation token and the stream-only flag, which defaults to false.
    /// </summary>
    Task<Room[]> GetByRoomUniqueNames(RoomUniqueName[] roomNames, CancellationToken cancellationToken = default, bool streamRoomsOnly = false);
    Task<Room> SetPinCode(Room room, string pinCode);
    Task<Room> RemovePinCode(Room room);
    /// <summary>
    /// VerifyPinCode is the only member that returns its result directly rather than as a Task.
    /// </summary>
    bool VerifyPinCode(Room room, string pinCode);
    /// <summary>
    /// The result is nullable, so callers must handle null.
    /// </summary>
    Task<string?> TrySetStreamKey(Room room, string streamKey, Owner modifiedBy);
    Task DeleteUserFromModerators(string domainId, string userKey);
    /// <summary>
    /// The domain type is written with a qualified name because no using directive imports its
    /// namespace.
    /// </summary>
    Task ChangeModeratorUserKey(Platform.UserDomains.Domain.UserDomain domain, string oldUserKey, string newUserKey);
    Task<Room> EnsureRoom(string domainId, string roomName);
    Task UpdateAnonymousName(string domainId, string roomName, string anonymousId, string newAnonymousName);
}
