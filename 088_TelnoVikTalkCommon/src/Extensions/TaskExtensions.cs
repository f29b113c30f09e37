/*
 * Runs tasks without awaiting them while logging their failures. Also runs an async action
 * repeatedly on a PeriodicTimer inside a long-running task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// async void lets the caller continue immediately; any exception from the task is logged
        /// as an error instead of propagating.
        /// </summary>
        public static async void DontWait(this Task task, ILogger log, string errorLogMessageTemplate, params object[] logMessageParameters)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                log.LogError(ex, errorLogMessageTemplate, logMessageParameters);
            }
        }

        public static Task RunPeriodicTask(Func<Task> action, TimeSpan interval, CancellationToken stoppingToken)
        {
            var taskParams = new PeriodicTaskParams(action, interval, stoppingToken);
            // StartNew with an async delegate yields a task of a task. GetResult waits only for
            // the outer one, so the caller receives the task of the whole loop.
            return Task.Factory
                       .StartNew(WrapAction, taskParams, stoppingToken, TaskCreationOptions.LongRunning, TaskScheduler.Current)
                       .GetAwaiter().GetResult();
        }

        private static async Task WrapAction(object? state)
        {
            if (state is not PeriodicTaskParams taskParams)
            {
                throw new ArgumentException($"Параметр {nameof(state)} должен иметь тип {nameof(PeriodicTaskParams)}");
            }

            using var updateInterval = new PeriodicTimer(taskParams.Interval);
            while (!taskParams.StoppingToken.IsCancellationRequested)
            {
                // The first action runs after one full interval. Cancellation during the wait
                // throws OperationCanceledException out of the loop, and an exception from the
                // action also ends it.
                await updateInterval.WaitForNextTickAsync(taskParams.StoppingToken);
                await taskParams.Action();
            }
        }

        private record PeriodicTaskParams(Func<Task> Action, TimeSpan Interval, CancellationToken StoppingToken);
    }
}
