/*
 * Changes a registered user's status: it logs the change, writes only the Status field through the
 * repository, then publishes a UserStatusEvent so other parts of the system learn of it.
 */
using System;
using System.Threading.Tasks;

using Backyard.Messaging;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Users.Data;
using TelnoVik.Talk.Users.Domain;
using TelnoVik.Talk.Users.Events;

namespace TelnoVik.Talk.Users.Services
{
    public class UserStatusService : IUserStatusService
    {
        public UserStatusService(
            IUsersRepository users,
            IMessageSender messageSender,
            ILogger<UserStatusService> logger)
        {
            _users = users;
            _messageSender = messageSender;
            _logger = logger;
        }

        public async Task SetUserStatus(IRegisteredUserRefInfo userRef, UserStatus userStatus)
        {
            _logger.LogInformation("Пользователь поменял статус на {userStatus}", userStatus);
            // Awaited before publishing, so if the update throws, no event goes out and listeners
            // never see a status that was not stored.
            await _users.UpdateField(userRef.Id, x => x.Status, () => userStatus);

            await _messageSender.PublishEventAsync(new UserStatusEvent
            {
                DomainId = userRef.DomainId,
                UserKey = userRef.Key,
                UserId = userRef.Id,
                Status = userStatus,
                Timestamp = DateTime.UtcNow,
            });
        }

        private readonly IUsersRepository _users;
        private readonly IMessageSender _messageSender;
        private readonly ILogger<UserStatusService> _logger;
    }
}
