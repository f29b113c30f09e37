// TelnoVik.LIT.KELite.Core.BackgroundTasks: work the core does besides the user's jobs (sending what waits to be sent, say),
// run one task at a time on a background thread started with the first one; the program stops it when it ends.
using System;
using System.Collections.Concurrent;
using System.Threading;
using log4net;

namespace TelnoVik.LIT.KELite.Core.BackgroundTasks
{
    public interface IBackgroundTasksQueueScheduler
    {
        /// <summary>Queues the task; tasks run in the order they were queued.</summary>
        void Schedule(string name, Action<CancellationToken> task);

        /// <summary>Cancels the running task, drops the waiting ones and waits for the worker to end.</summary>
        void Stop();
    }

    public class BackgroundTasksQueueScheduler : IBackgroundTasksQueueScheduler, IDisposable
    {
        private static readonly TimeSpan stopTimeout = TimeSpan.FromSeconds(10);
        private readonly BlockingCollection<Tuple<string, Action<CancellationToken>>> queue = new BlockingCollection<Tuple<string, Action<CancellationToken>>>();
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        private readonly object sync = new object();
        private Thread worker;

        public void Schedule(string name, Action<CancellationToken> task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            if (cancellation.IsCancellationRequested)
                throw new InvalidOperationException("The background tasks are stopped");
            queue.Add(Tuple.Create(name, task));
            lock (sync)
            {
                if (worker != null) return;
                worker = new Thread(Run) {IsBackground = true, Name = "Background tasks"};
                worker.Start();
            }
        }

        public void Stop()
        {
            if (cancellation.IsCancellationRequested) return;
            cancellation.Cancel();
            queue.CompleteAdding();
            Thread running;
            lock (sync)
                running = worker;
            if (running != null && !running.Join(stopTimeout))
                log.Warn($"Background task still running {stopTimeout.TotalSeconds} s after the stop");
        }

        public void Dispose() => Stop();

        private void Run()
        {
            try
            {
                foreach (var task in queue.GetConsumingEnumerable(cancellation.Token))
                {
                    try
                    {
                        task.Item2(cancellation.Token);
                    }
                    catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
                    {
                        return;
                    }
                    catch (Exception exception)
                    {
                        log.Error($"Background task '{task.Item1}' failed", exception);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
    }
}
