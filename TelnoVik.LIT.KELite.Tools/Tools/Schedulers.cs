// TelnoVik.LIT.KELite.Tools.Schedulers: runs an action on a background timer: first after the launch delay, each attempt
// cancelled when its timeout passes, the next one after the pause between attempts.
using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;

namespace TelnoVik.LIT.KELite.Tools.Schedulers
{
    public interface IScheduler
    {
        string Name { get; }
        void Start();
        void Stop();
    }

    /// <summary>
    /// Start runs one background loop and Stop cancels and waits for it; Start after Stop begins a
    /// fresh loop with a new token source, so the launch delay is waited again.
    /// </summary>
    public class Scheduler : IScheduler, IDisposable
    {
        private readonly Action<CancellationToken> action;
        private readonly TimeSpan launchDelay;
        private readonly TimeSpan attemptTimeout;
        private readonly TimeSpan pauseBetweenAttempts;
        private readonly ILog log;
        private readonly object sync = new object();
        private CancellationTokenSource stopSource;
        /// <summary>
        /// Null whenever no loop is running; it and stopSource are only changed under sync.
        /// </summary>
        private Task loop;

        public Scheduler(string name, Action<CancellationToken> action, TimeSpan launchDelay, TimeSpan attemptTimeout, TimeSpan pauseBetweenAttempts, ILog log)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            this.action = action ?? throw new ArgumentNullException(nameof(action));
            this.launchDelay = launchDelay;
            this.attemptTimeout = attemptTimeout;
            this.pauseBetweenAttempts = pauseBetweenAttempts;
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public string Name { get; }

        public void Start()
        {
            lock (sync)
            {
                // A second Start while a loop runs does nothing.
                if (loop != null) return;
                stopSource = new CancellationTokenSource();
                // The loop gets the token of its own source, so a later Start that replaces
                // stopSource cannot affect it.
                var token = stopSource.Token;
                loop = Task.Run(() => Loop(token));
            }
        }

        /// <summary>Cancels the running attempt and waits for the loop to end.</summary>
        public void Stop()
        {
            Task running;
            lock (sync)
            {
                if (loop == null) return;
                stopSource.Cancel();
                running = loop;
                // Clearing loop inside the lock lets Start begin a new loop at once, while the
                // wait below happens outside the lock so a long attempt does not block other
                // callers.
                loop = null;
            }
            // A faulted loop task does not keep Stop from logging.
            try { running.Wait(); } catch (AggregateException) { }
            log.Info($"Scheduler {Name} stopped");
        }

        public void Dispose() => Stop();

        private async Task Loop(CancellationToken stop)
        {
            try
            {
                // A Stop before the launch delay ends the loop with no attempt made.
                await Task.Delay(launchDelay, stop).ConfigureAwait(false);
                while (!stop.IsCancellationRequested)
                {
                    using (var attempt = CancellationTokenSource.CreateLinkedTokenSource(stop))
                    {
                        // A zero or negative timeout leaves the attempt unlimited; with 30 s the
                        // attempt token is cancelled 30 s after the attempt starts, but the action
                        // runs synchronously and only ends early if it observes that token.
                        if (attemptTimeout > TimeSpan.Zero) attempt.CancelAfter(attemptTimeout);
                        try
                        {
                            log.Info($"Scheduler {Name}: attempt started");
                            // A cancellation raised while the attempt token is cancelled (by
                            // timeout or Stop) is logged as a warning, and any other exception as
                            // an error; the loop continues in both cases.
                            action(attempt.Token);
                        }
                        catch (OperationCanceledException) when (attempt.IsCancellationRequested)
                        {
                            log.Warn($"Scheduler {Name}: attempt cancelled");
                        }
                        catch (Exception e)
                        {
                            log.Error($"Scheduler {Name}: attempt failed", e);
                        }
                    }
                    // The pause counts from the end of an attempt, so a 10 s action with a 60 s
                    // pause starts every 70 s; a Stop here ends the loop through the outer catch.
                    await Task.Delay(pauseBetweenAttempts, stop).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
