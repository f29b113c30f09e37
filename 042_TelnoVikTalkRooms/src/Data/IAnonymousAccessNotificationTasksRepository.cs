/*
 * Contract for storing anonymous access notification tasks, with bulk writes and a query for tasks
 * due a given number of days ahead, capped by a limit.
 */
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.Rooms.Data
{
    public interface IAnonymousAccessNotificationTasksRepository : IExtendedRepository<AnonymousAccessNotificationTask>
    {
        Task BulkWrite(IEnumerable<AnonymousAccessNotificationTask> tasks, CancellationToken cancellationToken = default);
        Task<List<AnonymousAccessNotificationTask>> GetTasksForNotification(int daysBeforeNotification, int limit);
    }
}
