/*
 * Extends the generic Mongo task repository with queries used to watch tasks. It loads tasks of a
 * given subtype by id, finds tasks that have stayed too long in a state, and finds canceled tasks
 * whose artifacts are not loaded.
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

using TelnoVik.Talk.Broadcasting.Tasks.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Domain.Enums;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Broadcasting.Tasks
{
    public class BroadcastingTasksObserverRepository<TBroadcastingTask> : ExtendedRepository<TBroadcastingTask>, IBroadcastingTasksObserverRepository<TBroadcastingTask>
        where TBroadcastingTask : BaseTask
    {
        public BroadcastingTasksObserverRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }

        /// <summary>
        /// OfType narrows the query to documents of subtype TTask, and Contains on the ids becomes
        /// a membership filter, so an empty ids sequence matches nothing.
        /// </summary>
        public async Task<IReadOnlyCollection<TTask>> GetByIds<TTask>(IEnumerable<string> ids, CancellationToken token = default)
            where TTask : TBroadcastingTask
        {
            var retval = await this
                               .GetAll()
                               .OfType<TTask>()
                               .Where(i => ids.Contains(i.Id))
                               .ToListAsync(token);
            return retval;
        }

        /// <summary>
        /// Each pair maps a timeout (Key) to a state (Value), and the pairs are combined with OR.
        /// For example, {10 min, Running} matches a Running task whose last activity was more than
        /// 10 minutes ago.
        /// </summary>
        public async Task<IReadOnlyCollection<TBroadcastingTask>> GetFrozenTasks(IEnumerable<KeyValuePair<TimeSpan, BroadcastingTaskState>> lastActivities, int? tryCount, CancellationToken token = default)
        {
            // Captured once, so every clause measures its timeout from the same instant.
            var date = DateTime.UtcNow;
            var filter = MongoDB.Driver.Builders<TBroadcastingTask>.Filter.Or(lastActivities.Select(lastActivity => MongoDB.Driver.Builders<TBroadcastingTask>.Filter.Eq(i => i.State, lastActivity.Value)
                                                                                                                         & MongoDB.Driver.Builders<TBroadcastingTask>.Filter.Lt(i => i.LastActivityDate, date.Subtract(lastActivity.Key))));
            // If tryCount is set, only tasks with RetriesCount below it match. For example, 3
            // keeps tasks that have retried 0 to 2 times.
            if (tryCount.HasValue)
                filter &= MongoDB.Driver.Builders<TBroadcastingTask>.Filter.Lt(i => i.RetriesCount, tryCount);

            return await this.Find(filter, token: token);
        }

        public async Task<IReadOnlyCollection<TBroadcastingTask>> GetCanceledTasksWithoutArtifacts(TimeSpan canceledTimeout, int limit, CancellationToken token = default)
        {
            // Ne(true) also matches documents where IsArtifactsLoaded is missing, not only those
            // where it is false.
            var filter = MongoDB.Driver.Builders<TBroadcastingTask>.Filter.Eq(i => i.State, BroadcastingTaskState.Canceled)
                       & MongoDB.Driver.Builders<TBroadcastingTask>.Filter.Ne(i => i.IsArtifactsLoaded, true)
                       & MongoDB.Driver.Builders<TBroadcastingTask>.Filter.Lt(i => i.LastActivityDate, DateTime.UtcNow.Subtract(canceledTimeout));
            // Most recent last activity first, capped at limit, so each call returns at most limit
            // tasks.
            var opts = new FindOptions<TBroadcastingTask>
                {
                    Limit = limit,
                    Sort = MongoDB.Driver.Builders<TBroadcastingTask>.Sort.Descending(i => i.LastActivityDate)
                };

            return await this.Find(filter, opts, token);
        }
    }
}
