/*
 * Acquires SemaphoreSlim slots as scopes and runs batches of async actions with a bounded number
 * in flight. Each RunParallel makes a private semaphore sized to the limit, waits for a slot
 * before starting each action and frees it when the action ends, then awaits the started tasks
 * together. The collection variant can also stop launching new actions once a finished one has
 * failed.
 */
using System.Collections.Concurrent;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.Extensions;

public static class ConcurrentExtensions
{
    /// <summary>
    /// A null timeout means InfiniteTimeout. A failed wait throws TimeoutException instead of
    /// returning false, and a cancelled token throws OperationCanceledException.
    /// </summary>
    public static IDisposable CreateScope(this SemaphoreSlim semaphore, TimeSpan? timeout = null, CancellationToken token = default)
    {
        if (!semaphore.Wait(timeout ?? InfiniteTimeout, token))
            throw new TimeoutException();
        return new SemaphoreScope(semaphore);
    }

    public static async Task<IDisposable> CreateScopeAsync(this SemaphoreSlim semaphore, TimeSpan? timeout = null, CancellationToken token = default)
    {
        if (!await semaphore.WaitAsync(timeout ?? InfiniteTimeout, token))
            throw new TimeoutException();
        return new SemaphoreScope(semaphore);
    }

    public static async Task RunParallel(this ICollection<Func<Task>> actions, int maxDegreeOfParallelism, CancellationToken token = default, bool captureExceptionAndBreak = false, ILogger logger = null)
    {
        using var semaphoreSlim = new SemaphoreSlim(maxDegreeOfParallelism, maxDegreeOfParallelism);
        var tasks = new List<Task>(actions.Count);
        // Holds each finished wrapper's result, which is the caught exception or null, in
        // completion order.
        var exceptions = new ConcurrentQueue<Task<Exception>>();

        foreach (var action in actions)
        {
            // Finished tasks are checked before starting the next action; failures after the last
            // start are checked once all tasks have completed.
            if (captureExceptionAndBreak)
                await ThrowFirstCaptured();

            await semaphoreSlim.WaitAsync(token);

            var actionLocal = action;
            // With capture, each wrapper catches and logs its own failure and returns it, so the
            // task never faults. Otherwise the continuation releases the slot, and Unwrap hands
            // back the action's own task so that its exception reaches Task.WhenAll.
            if (captureExceptionAndBreak)
                tasks.Add(
                    Task.Run(async () =>
                             {
                                 try
                                 {
                                     await actionLocal();
                                     return null;
                                 }
                                 catch (Exception ex)
                                 {
                                     logger?.LogWarning(ex, "Ошибка выполнения паралельной задачи");
                                     return ex;
                                 }
                                 finally
                                 {
                                     semaphoreSlim.SafeRelease();
                                 }
                             }, token)
                         .ContinueWith(previewTask => exceptions.Enqueue(previewTask), token));
            else
                tasks.Add(Task.Run(action, token)
                              .ContinueWith(t => { semaphoreSlim.SafeRelease(); return t; }, token).Unwrap());
        }

        await Task.WhenAll(tasks);

        if (captureExceptionAndBreak)
            await ThrowFirstCaptured();

        async Task ThrowFirstCaptured()
        {
            // These results are already complete, so awaiting them only reads them. Null entries
            // are discarded, and the first exception is rethrown, which stops the loop above from
            // starting more actions.
            while (exceptions.TryDequeue(out var previewTask))
            {
                var exception = await previewTask;
                if (exception != null)
                    throw exception;
            }
        }
    }

    public static async Task RunParallel(this IEnumerable<Func<Task>> actions, int maxDegreeOfParallelism, int initCapacityCount = -1, CancellationToken token = default)
    {
        using var semaphoreSlim = new SemaphoreSlim(maxDegreeOfParallelism, maxDegreeOfParallelism);

        // This sets only the list's starting capacity; zero or below falls back to 100.
        var initCapacity = initCapacityCount > 0 ? initCapacityCount : 100;

        var tasks = new List<Task>(initCapacity);
        foreach (var action in actions)
        {
            // Actions are pulled from the sequence one at a time, and only after a slot frees up.
            await semaphoreSlim.WaitAsync(token);
            tasks.Add(Task.Run(action, token)
                          .ContinueWith(t => { semaphoreSlim.SafeRelease(); return t; }, token).Unwrap());
        }

        await Task.WhenAll(tasks);
    }

    /// <summary>
    /// The using in each caller disposes the semaphore on exit, possibly while started actions
    /// still run, so a late release is ignored instead of throwing.
    /// </summary>
    private static void SafeRelease(this SemaphoreSlim semaphoreSlim)
    {
        try
        {
            semaphoreSlim.Release();
        }
        catch (ObjectDisposedException)
        {
        }
    }

    /// <summary>
    /// int.MaxValue milliseconds, about 24.8 days, is the longest finite wait that SemaphoreSlim's
    /// TimeSpan overloads accept.
    /// </summary>
    private static readonly TimeSpan InfiniteTimeout = TimeSpan.FromMilliseconds(int.MaxValue);
}
