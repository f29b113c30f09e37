/*
 * Derives room access rules from a room and its domain's feature flags: permission checks, the
 * waiting room, who may manage the room, anonymous guest access and its expiry, and when an expiry
 * notice is due. Other helpers map user info to moderator or chat references and build a room's
 * public link.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Rooms.Entities;
using TelnoVik.Talk.Rooms.Entities.ChatChannels;

namespace TelnoVik.Talk.Rooms.Extensions;

public static class RoomExtensions
{
    /// <summary>
    /// A null room yields false here, because room?.EnableLobby is then null rather than false.
    /// </summary>
    public static bool NeedCheckPermissionAccess(this Room room, UserDomain domain)
        => room.ManageRoomOnlyWithPermission(domain)
           && room?.EnableLobby == false;

    public static bool IsDisabledWaitingRoom(this Room room, UserDomain domain)
        => !room.EnableLobby && !room.NeedCheckPermissionAccess(domain);

    public static bool ManageRoomOnlyWithPermission(this Room room, UserDomain domain)
        => domain.Features.Conferencing.EnableCreateConferencePermission;

    /// <summary>
    /// &amp;&amp; binds before ||, so a registered user may manage a room that has no registered
    /// moderators, and a listed moderator always may. With no room, any non-anonymous moderator
    /// qualifies.
    /// </summary>
    public static bool CanBeManagedBy(this Room? room, RoomModerator moderator)
        => room != null
               ? !moderator.IsAnonymous && room.HasRegisteredModerators() == false || room.HasModerator(moderator)
               : !moderator.IsAnonymous;

    public static bool CanBeManagedBy(this Room? room, User user)
        => room.CanBeManagedBy(RoomModerator.CreateByUserKey(user.Key));

    public static bool HasRegisteredModerators(this Room room)
        => room.Moderators?.Where(m => m.IsAnonymous == false).Any() ?? false;

    public static bool HasModerator(this Room room, RoomModerator moderator)
        => room.Moderators?.Contains(moderator) ?? false;

    public static bool HasModerator(this Room room, string moderatorRef)
        => room.Moderators?.Any(x => x.UserKey == moderatorRef || x.AnonymousId == moderatorRef) ?? false;

    public static bool HasRegisteredModerator(this Room room, string moderatorRef)
        => room.Moderators?.Any(x => x.UserKey == moderatorRef) ?? false;

    public static bool IsAllowAnonymous(this Room room, UserDomain domain)
    {
        // If the flag is explicitly false and the room is non-null and not a stream, guests are
        // always allowed. Otherwise the expiration must be at or after now, and a null room or a
        // null date gives false.
        return (domain.Features.Conferencing?.EnableAnonymousDisabling != false || room == null || room.IsStream)
                   ? room?.AnonymousAccessExpirationDate >= DateTime.UtcNow
                   : true;
    }

    public static DateTime? GetAnonymousAccessExpirationDate(this Room room, UserDomain domain)
    {
        // Returns DateTime.MaxValue unless the flag is exactly true or the room is a stream.
        return (domain.Features.Conferencing?.EnableAnonymousDisabling != true && room.IsStream == false)
                   ? DateTime.MaxValue
                   : room.AnonymousAccessExpirationDate;
    }

    public static async Task<Uri> ToUri(this string roomName, string? domainId, IUserDomainsService userDomainsService)
    {
        var domainAddress = await userDomainsService.EnsurePublicDomainAddress(domainId, false);
        return new Uri(domainAddress.GetPublicAddress() + "/" + roomName);
    }

    public static RoomModerator ToRoomModerator(this UserInfo userInfo)
        => userInfo.IsAnonymous
               ? RoomModerator.CreateByAnonymous(userInfo.AnonymousId!, userInfo.AnonymousName!)
               : RoomModerator.CreateByUserKey(userInfo.UserKey!);

    public static ChatChannelUserRef ToChatChannelUserRef(this UserInfo userInfo)
        => userInfo.IsAnonymous
               ? new ChatChannelUserRef(null, userInfo.AnonymousId, userInfo.AnonymousName)
               : new ChatChannelUserRef(userInfo.UserKey, null, null);

    public static bool NeedToNotifyAnonymousAccessExpiration(this Room room)
    {
        // The expiration must fall more than seven days and one minute after the last access
        // change, or after creation if there was none. For example, a room created at 10:00 on day
        // 0 needs an expiration after 10:01 on day 7.
        return room.Moderators?.Count() > 0
               && room.AnonymousAccessExpirationDate != null
               && (room.AnonymousAccessModifiedDate != null
                       ? room.AnonymousAccessExpirationDate > room.AnonymousAccessModifiedDate.Value.AddDays(7).AddMinutes(1)
                       : room.AnonymousAccessExpirationDate > room.Created.AddDays(7).AddMinutes(1));
    }
}
