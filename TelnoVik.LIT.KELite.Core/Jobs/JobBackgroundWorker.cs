// TelnoVik.LIT.KELite.Core.Jobs: runs the queue's jobs one after another on a thread of its own, asking the decision
// maker what to do with each one that fails.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using log4net;
using Container = RoboCore.V2.ObjectFactory.Container;
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.KELite.Core.Jobs
{
    /// <summary>
    /// Runs the queue's unfinished jobs one at a time on a background thread, with at most one run
    /// at once. Run marks the worker busy and starts the thread; Work then takes each next job from
    /// JobQueueManager, runs it through RunJob and frees the active slot. It stops when no job is
    /// left, when stopping is asked for, or when a failure's decision is Undefined. Every state
    /// change goes through the queue's ChangeState, which logs, saves and notifies. Events other
    /// than CancellationRequested are raised on the worker thread.
    /// </summary>
    public class JobBackgroundWorker : IJobBackgroundWorker
    {
        private static readonly ILog log = LogManager.GetLogger("Core");
        private readonly JobQueueManager queue;
        private readonly Container container;
        private readonly object sync = new object();
        /// <summary>
        /// Both flags are written under sync but read without it by the worker thread and by
        /// running jobs, hence volatile.
        /// </summary>
        private volatile bool isBusy;
        private volatile bool cancellationPending;

        public JobBackgroundWorker(JobQueueManager queue, Container container)
        {
            this.queue = queue ?? throw new ArgumentNullException(nameof(queue));
            this.container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public bool IsBusy => isBusy;

        public bool CancellationPending => isBusy && cancellationPending;

        public event Action<WorkStartingEventArgs> WorkStarted = args => { };
        public event Action<WorkCompletionEventArgs> WorkCompleted = args => { };
        public event Action CancellationRequested = () => { };
        public event Action<IJob, JobIndexCount, CancelEventArgs> BeforeJobExecution = (job, indexCount, args) => { };
        public event Action<IJob, JobIndexCount, object> JobExecutionCompleted = (job, indexCount, result) => { };
        public event Action<IJob, JobIndexCount, Exception> JobExecutionFailed = (job, indexCount, error) => { };
        public event Action<IJob, Exception, JobProcessDecision> JobFailedAndUserMadeDecision = (job, error, decision) => { };

        public void Run(IJobDecisionMaker jobDecisionMaker)
        {
            if (jobDecisionMaker == null) throw new ArgumentNullException(nameof(jobDecisionMaker));
            // The check and the setting of isBusy share the lock, so two callers can't both start
            // a thread; a Run while busy does nothing and its decision maker is never used.
            lock (sync)
            {
                if (isBusy)
                    return;
                isBusy = true;
                cancellationPending = false;
            }
            new Thread(() => Work(jobDecisionMaker)) {IsBackground = true, Name = "KELite jobs"}.Start();
        }

        public void Cancel()
        {
            lock (sync)
            {
                // Only the first request of a run counts, so CancellationRequested is raised at
                // most once per run, on the caller's thread and outside the lock.
                if (!isBusy || cancellationPending)
                    return;
                cancellationPending = true;
            }
            CancellationRequested();
        }

        private void Work(IJobDecisionMaker jobDecisionMaker)
        {
            // Computed once at the start from the jobs not yet finished; All is true for no jobs,
            // so an empty queue counts as automatic work.
            var isAutomaticWork = queue.GetJobs().Where(job => !job.IsFinished()).All(job => job.IsAutomatic);
            var cancelled = false;
            try
            {
                WorkStarted(new WorkStartingEventArgs(isAutomaticWork));
                // Jobs already taken in this run. A job left unfinished, such as
                // FailedUserCorrections, or Unexecuted after TryAgain while stopping, is not taken
                // again, which keeps the loop from spinning on it.
                var passed = new HashSet<IJob>();
                while (true)
                {
                    // Checked only between jobs; a job that runs is not interrupted, though it can
                    // read CancellationPending through its context.
                    if (cancellationPending)
                    {
                        cancelled = true;
                        break;
                    }
                    var job = queue.TakeNextJob(passed);
                    if (job == null)
                        break;
                    passed.Add(job);
                    try
                    {
                        if (!RunJob(job, jobDecisionMaker))
                        {
                            cancelled = true;
                            break;
                        }
                    }
                    finally
                    {
                        // Clears the active job even when RunJob throws, so CancelJobs and
                        // RemoveFinishedJobs no longer pass over it.
                        queue.ReleaseActiveJob();
                    }
                }
            }
            catch (Exception exception)
            {
                // A failure outside a job's try, such as a failed save of the Skipped or
                // ExecutedOK state, is logged here and ends the run with cancelled still false.
                log.Error("Ошибка при выполнении очереди заданий", exception);
            }
            finally
            {
                lock (sync)
                {
                    isBusy = false;
                    cancellationPending = false;
                }
                WorkCompleted(new WorkCompletionEventArgs(isAutomaticWork, cancelled));
            }
        }

        /// <summary>Runs the job until it is done with; false when the work is to stop.</summary>
        private bool RunJob(IJob job, IJobDecisionMaker jobDecisionMaker)
        {
            var indexCount = queue.GetIndexCount(job);
            var beforeExecution = new CancelEventArgs();
            BeforeJobExecution(job, indexCount, beforeExecution);
            // A handler that sets Cancel skips the job without running it, and the work goes on
            // with the next one.
            if (beforeExecution.Cancel)
            {
                queue.ChangeState(job, JobState.Skipped, "Пропущено");
                return true;
            }
            while (true)
            {
                object result;
                try
                {
                    // Inside the try, so a failed save of the Executing state counts as a failure
                    // of the job.
                    queue.ChangeState(job, JobState.Executing, "Выполняется");
                    result = Execute(job);
                }
                catch (Exception error)
                {
                    log.Error("Ошибка при выполнении задания " + job.Text(), error);
                    if (job is Job failed)
                        failed.LastError = error;
                    // FailedUserDecision is saved before the decision maker is asked, so that
                    // state is on record while the question waits.
                    queue.ChangeState(job, JobState.FailedUserDecision, "Ошибка: " + error.Message);
                    JobExecutionFailed(job, indexCount, error);
                    var decision = jobDecisionMaker.MakeDecision(job, error);
                    ApplyDecision(job, decision);
                    JobFailedAndUserMadeDecision(job, error, decision);
                    // TryAgain runs the job again at once, but not once stopping is asked: the job
                    // then stays Unexecuted and Work stops at its next check. Undefined stops the
                    // whole work; Skip and Cancel go on to the next job.
                    if (decision == JobProcessDecision.TryAgain && !cancellationPending)
                        continue;
                    return decision != JobProcessDecision.Undefined;
                }
                if (job is Job done)
                    done.LastError = null;
                queue.ChangeState(job, JobState.ExecutedOK, "Выполнено");
                JobExecutionCompleted(job, indexCount, result);
                return true;
            }
        }

        private object Execute(IJob job)
        {
            // A job that isn't a Job has no Execute; this exception lands in RunJob's catch and
            // goes to the decision maker like any other failure.
            if (!(job is Job runnable))
                throw new InvalidOperationException("Задание " + job.Text() + " не может быть выполнено очередью");
            return runnable.Execute(new ExecutionContext(this, runnable));
        }

        private void ApplyDecision(IJob job, JobProcessDecision decision)
        {
            // Example: Skip gives Skipped, which counts as finished. Undefined, or any unlisted
            // value, gives FailedUserCorrections, which Job.IsFinished does not count as finished,
            // so a later Run can take the job again.
            switch (decision)
            {
                case JobProcessDecision.TryAgain:
                    queue.ChangeState(job, JobState.Unexecuted, "Повтор");
                    break;
                case JobProcessDecision.Skip:
                    queue.ChangeState(job, JobState.Skipped, "Пропущено");
                    break;
                case JobProcessDecision.Cancel:
                    queue.ChangeState(job, JobState.ExecutedFailed, "Отменено");
                    break;
                default:
                    queue.ChangeState(job, JobState.FailedUserCorrections, "Остановлено до исправления ошибки");
                    break;
            }
        }

        private class ExecutionContext : IJobExecutionContext
        {
            private readonly JobBackgroundWorker worker;
            private readonly Job job;

            public ExecutionContext(JobBackgroundWorker worker, Job job)
            {
                this.worker = worker;
                this.job = job;
            }

            public T Get<T>() => worker.container.Get<T>();

            public bool CancellationPending => worker.cancellationPending;

            public void BeginProcessing() => worker.queue.ChangeState(job, JobState.Processing, "Обработка полученного");

            /// <summary>
            /// Keeps the job's state and only adds the line; the job is saved and the windows are
            /// notified as for any change.
            /// </summary>
            public void WriteLog(string text) => worker.queue.ChangeState(job, job.State, text);
        }
    }
}
