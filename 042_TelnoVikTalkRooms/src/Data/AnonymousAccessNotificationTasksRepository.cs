/*
 * Stores and reads anonymous-access notification tasks in MongoDB. BulkWrite inserts a batch of
 * tasks, and GetTasksForNotification fetches up to a limit of tasks whose access expires within a
 * given number of days, ordered by domain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Data.Extensions;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.Rooms.Data;

internal class AnonymousAccessNotificationTasksRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
    : ExtendedRepository<AnonymousAccessNotificationTask>(clientFactory, configuration), IAnonymousAccessNotificationTasksRepository
{
    public async Task BulkWrite(IEnumerable<AnonymousAccessNotificationTask> tasks, CancellationToken cancellationToken = default)
    {
        var inserts = tasks
                      .Select(x => new InsertOneModel<AnonymousAccessNotificationTask>(x));
        // With IsOrdered false, the server may apply the inserts in any order and keeps going past
        // a failed insert rather than stopping there.
        await Entities.BulkWriteAsync(inserts, new BulkWriteOptions {IsOrdered = false}, cancellationToken);
    }

    public async Task<List<AnonymousAccessNotificationTask>> GetTasksForNotification(int daysBeforeNotification, int limit)
    {
        // Only an upper bound is set, so already expired tasks also match; with 3 days, one
        // expiring tomorrow qualifies.
        var maxExpirationDate = DateTime.UtcNow.AddDays(daysBeforeNotification);
        return await GetAll()
                     .Where(x => x.AnonymousAccessExpirationDate <= maxExpirationDate)
                     .OrderBy(x => x.DomainId)
                     .Take(limit)
                     .ToListAsync();
    }
}
