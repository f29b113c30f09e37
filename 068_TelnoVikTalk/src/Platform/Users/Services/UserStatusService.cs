/*
 * Records a user's status change in three awaited steps, in order: it saves the status on the user
 * record, publishes a status event through the message sender, and then sends a presence change
 * derived from the status. The steps run in sequence, so an exception in one step stops the steps
 * after it.
 */
using System;
using System.Threading.Tasks;
using Backyard.Messaging;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.EventBus.Client;
using TelnoVik.Talk.Platform.Users.Data;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Events;
using Talk.Platform.EventBus.Api.Models.Presence;

namespace TelnoVik.Talk.Platform.Users.Services;

public interface IUserStatusService
{
    Task SetUserStatus(IRegisteredUserRefInfo userRef, UserStatus userStatus, string? roomName = null);
}

public class UserStatusService : IUserStatusService
{
    public UserStatusService(IUsersRepository users, IMessageSender messageSender, IPresenceEventSender presenceEventSender, ILogger<UserStatusService> logger)
    {
        _users = users;
        _messageSender = messageSender;
        _presenceEventSender = presenceEventSender;
        _logger = logger;
    }

    public async Task SetUserStatus(IRegisteredUserRefInfo userRef, UserStatus userStatus, string? roomName = null)
    {
        _logger.LogInformation("Пользователь поменял статус на {userStatus}", userStatus);

        // Saving comes first, so if this call throws, neither event is sent.
        await _users.TryUpdateOne(userRef.Id, x => x.Status, () => userStatus);

        await _messageSender.PublishEventAsync(
            new UserStatusEvent
                {
                    DomainId = userRef.DomainId,
                    UserKey = userRef.Key,
                    UserId = userRef.Id,
                    Status = userStatus,
                    Timestamp = DateTime.UtcNow
                }
        );

        // The status is mapped only after the save and the publish, so an unmapped status throws
        // after both have already happened.
        var presenceEvent = MapToPresenceEventType(userStatus);
        // The room name is passed through unchanged and may be null.
        await _presenceEventSender.SendStatusChange(userRef.DomainId, userRef.Id, userRef.Key, presenceEvent, roomName);
    }

    /// <summary>
    /// Only three statuses map: Unknown gives Online, InMeeting gives EnterMeeting and DoNotDisturb
    /// gives Dnd. Any other value throws ArgumentOutOfRangeException.
    /// </summary>
    private static PresenceEvent MapToPresenceEventType(UserStatus userStatus)
        => userStatus switch
            {
                UserStatus.Unknown => PresenceEvent.Online,
                UserStatus.InMeeting => PresenceEvent.EnterMeeting,
                UserStatus.DoNotDisturb => PresenceEvent.Dnd,
                _ => throw new ArgumentOutOfRangeException(nameof(userStatus), userStatus, null)
            };

    private readonly IUsersRepository _users;
    private readonly IMessageSender _messageSender;
    private readonly IPresenceEventSender _presenceEventSender;
    private readonly ILogger<UserStatusService> _logger;
}
