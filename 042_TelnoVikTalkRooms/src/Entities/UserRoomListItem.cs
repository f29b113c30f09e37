/*
 * Records that a room appears in a user's room list, with its item type, default title and rounded
 * last-change time, for storage in userRoomListItems. The CreateNew factories pass a null Id so
 * the mapper generates it on insert and stamp the item with the current UTC time.
 */
using System;

using Backyard.Data;

using JetBrains.Annotations;

using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Common.Date;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Rooms.Entities;

public class UserRoomListItem : IHasPrimaryKey<string>
{
    /// <summary>
    /// Parameterless constructor for BSON deserialization, which then sets the private setters from
    /// the stored document.
    /// </summary>
    [UsedAsBsonConstructor]
    [UsedImplicitly]
    private UserRoomListItem()
    {
    }

    public UserRoomListItem(string id, UserRef userRef, string domainId, string roomName, UserRoomListItemType roomListType, DateTime lastChange, string defaultTitle)
    {
        Id = id;
        UserRef = userRef;
        DomainId = domainId;
        RoomName = roomName;
        ListItemType = roomListType;
        DefaultTitle = defaultTitle;
        // Goes through UpdateLastChange so even a supplied date is stored rounded.
        UpdateLastChange(lastChange);
    }

    public UserRef UserRef { get; private set; } = null!;
    public string DomainId { get; private set; } = null!;
    public string RoomName { get; private set; } = null!;
    public UserRoomListItemType ListItemType { get; private set; }
    public string DefaultTitle { get; private set; } = null!;
    public DateTime LastChange { get; private set; }

    public string Id { get; private set; }

    /// <summary>
    /// The null Id is left for StringObjectIdGenerator in UserRoomListItemMap to replace on insert.
    /// DefaultTitle is empty in this overload.
    /// </summary>
    public static UserRoomListItem CreateNew(UserRef userRef, string domainId, string roomName, UserRoomListItemType roomListItemType)
        => new UserRoomListItem(null!, userRef, domainId, roomName, roomListItemType, DateTime.UtcNow, string.Empty);

    /// <summary>
    /// Same as the other overload, but DefaultTitle comes from extendedInfo.
    /// </summary>
    public static UserRoomListItem CreateNew(UserRef userRef, string domainId, string roomName, UserRoomListItemType roomListItemType, UserRoomListItemExtendedInfo extendedInfo)
        => new UserRoomListItem(null!, userRef, domainId, roomName, roomListItemType, DateTime.UtcNow, extendedInfo.DefaultTitle);

    /// <summary>
    /// DateTimeUtils.Round reduces the time to 10-second steps, so nearby changes store the same
    /// LastChange.
    /// </summary>
    private void UpdateLastChange(DateTime date) => LastChange = DateTimeUtils.Round(date, TimeSpan.FromSeconds(10));
}
