/*
 * Changes the thread pool's minimum thread counts through ThreadPoolUtility and logs the minimums
 * before and after. It needs a built host because it resolves a logger from the host's services. T
 * only selects the logger category.
 */
using System.Threading;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.Host.Extensions
{
    public static class ThreadPoolExtensions
    {
        public static void ConfigureThreadPool<T>(this IHost host, double workerMultiplier = 32.0, double completionPortMultiplier = 1.0)
        {
            var logger = host.Services.GetRequiredService<ILogger<T>>();
            ThreadPool.GetMinThreads(out var workerThreads, out var asyncIoThreads);
            logger.LogInformation("Original min threads pool size {minWorkerThreads} {minCompletionPortThreads}", workerThreads, asyncIoThreads);
            // The multipliers are passed through unchanged. The defaults are 32 for worker threads
            // and 1 for completion port threads.
            ThreadPoolUtility.Setup(
                multiplier: workerMultiplier,
                completionPortMultiplier: completionPortMultiplier);
            ThreadPool.GetMinThreads(out workerThreads, out asyncIoThreads);
            logger.LogInformation("New min threads pool size {minWorkerThreads} {minCompletionPortThreads}", workerThreads, asyncIoThreads);
        }
    }
}
