/*
 * Declares one async call that sends a storage-space notification about a domain to a given
 * collection of users.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Recordings.Events;
using TelnoVik.Talk.Recordings.Notifications;

namespace TelnoVik.Talk.Recordings.Services;

public interface IRecordingsNotificationService
{
    public Task SendStorageSpaceNotification(UserDomain domain, IReadOnlyCollection<User> usersForNotification, RecordingsStorageNotification notification);
}
