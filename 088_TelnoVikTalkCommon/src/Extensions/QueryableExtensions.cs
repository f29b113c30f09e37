/*
 * Loads a query in parallel pages and offers a helper for conditionally applying query operators.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Data.Extensions;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class QueryableExtensions
    {
        public static async Task<List<T>> ToListByBatchAsync<T>(this IQueryable<T> source, int batchSize, int maxDegreeOfParallelism, CancellationToken token = default)
        {
            var result = new ConcurrentBag<T>();

            var tasks = new List<Func<Task>>();
            // Pages come from one count taken up front. For 250 rows and a batchSize of 100, the
            // loop makes tasks for skips 0, 100 and 200. batchSize must be positive for skip to
            // advance.
            var count = await source.CountAsync(token);
            for (var skip = 0; skip < count; skip += batchSize)
            {
                // Copying skip keeps each lambda on its own page, since the for variable is shared
                // by all iterations.
                var skip1 = skip;
                tasks.Add(async () =>
                          {
                              foreach (var item in await source.Skip(skip1).Take(batchSize).ToListAsync(token))
                                  result.Add(item);
                          });
            }

            await tasks.RunParallel(maxDegreeOfParallelism, token);

            // ConcurrentBag does not keep insertion order, so the returned list is not in query
            // order.
            return result.ToList();
        }

        public static IQueryable<T> If<T>(this IQueryable<T> obj, bool condition, Func<IQueryable<T>, IQueryable<T>> action)
        {
            return condition ? action(obj) : obj;
        }
    }
}
