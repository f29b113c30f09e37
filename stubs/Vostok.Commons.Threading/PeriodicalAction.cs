// Stand-in for Vostok.Commons.Threading (not served by any registry): runs an action on a background thread
// again and again with a pause between runs, until stopped.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Vostok.Commons.Threading
{
    public class PeriodicalAction
    {
        private readonly Action action;
        private readonly Action<Exception> errorHandler;
        private readonly Func<TimeSpan> period;
        private readonly object sync = new object();
        private CancellationTokenSource cancellation;
        private Task loop;

        public PeriodicalAction(Action action, Action<Exception> errorHandler, Func<TimeSpan> period)
        {
            this.action = action ?? throw new ArgumentNullException(nameof(action));
            this.errorHandler = errorHandler;
            this.period = period ?? throw new ArgumentNullException(nameof(period));
        }

        public PeriodicalAction(Action action, Func<TimeSpan> period)
            : this(action, null, period)
        {
        }

        public void Start()
        {
            lock (sync)
            {
                if (loop != null)
                    return;
                cancellation = new CancellationTokenSource();
                var token = cancellation.Token;
                loop = Task.Factory.StartNew(() => Run(token), token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            }
        }

        /// <summary>Stops the loop and waits for a run in progress to finish.</summary>
        public void Stop()
        {
            Task running;
            lock (sync)
            {
                if (loop == null)
                    return;
                cancellation.Cancel();
                running = loop;
                loop = null;
            }
            try
            {
                running.Wait();
            }
            catch (AggregateException)
            {
            }
        }

        private void Run(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                if (token.WaitHandle.WaitOne(period()))
                    return;
                try
                {
                    action();
                }
                catch (Exception error)
                {
                    errorHandler?.Invoke(error);
                }
            }
        }
    }
}
