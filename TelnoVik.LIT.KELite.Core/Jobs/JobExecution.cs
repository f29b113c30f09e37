// TelnoVik.LIT.KELite.Core.Jobs: how the windows run the queue: the background worker's events, the controller the
// job window works through, and what a failure looks like to the user.
using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.KELite.Core.Jobs
{
    /// <summary>The place of a job in the queue from 0, and the queue's length.</summary>
    public struct JobIndexCount
    {
        public JobIndexCount(int index, int count)
        {
            Index = index;
            Count = count;
        }

        public int Index { get; }
        public int Count { get; }
    }

    public class WorkStartingEventArgs : EventArgs
    {
        public WorkStartingEventArgs(bool isAutomaticWork)
        {
            IsAutomaticWork = isAutomaticWork;
        }

        /// <summary>Every job of the work was queued by the program itself: the job window is not brought up.</summary>
        public bool IsAutomaticWork { get; }
    }

    public class WorkCompletionEventArgs : EventArgs
    {
        public WorkCompletionEventArgs(bool isAutomaticWork, bool cancelled)
        {
            IsAutomaticWork = isAutomaticWork;
            Cancelled = cancelled;
        }

        public bool IsAutomaticWork { get; }

        /// <summary>The work was stopped before the queue was done.</summary>
        public bool Cancelled { get; }
    }

    /// <summary>Runs the queue's jobs one after another on a thread of its own.</summary>
    public interface IJobBackgroundWorker
    {
        bool IsBusy { get; }

        /// <summary>Stopping was asked for and the job that runs has not ended yet.</summary>
        bool CancellationPending { get; }

        /// <summary>Starts running the queue's unfinished jobs; does nothing while it runs already.</summary>
        void Run(IJobDecisionMaker jobDecisionMaker);

        /// <summary>Stops after the job that runs.</summary>
        void Cancel();

        event Action<WorkStartingEventArgs> WorkStarted;
        event Action<WorkCompletionEventArgs> WorkCompleted;
        event Action CancellationRequested;

        /// <summary>Before a job runs; setting Cancel of the arguments skips it.</summary>
        event Action<IJob, JobIndexCount, System.ComponentModel.CancelEventArgs> BeforeJobExecution;

        event Action<IJob, JobIndexCount, object> JobExecutionCompleted;
        event Action<IJob, JobIndexCount, Exception> JobExecutionFailed;
        event Action<IJob, Exception, JobProcessDecision> JobFailedAndUserMadeDecision;
    }

    /// <summary>The queue of jobs.</summary>
    public interface IJobQueueManager : IJobQueueEditor
    {
        /// <summary>The job that runs; null when none does.</summary>
        IJob ActiveJob { get; }

        /// <summary>The place of the active job from 0; -1 when none runs.</summary>
        int ActiveJobIndex { get; }

        int JobsCount { get; }

        bool HaveNotFinishedJobs { get; }

        bool HaveMatchingJob(Func<IJob, bool> condition);

        /// <summary>The jobs as they are queued.</summary>
        IList<IJob> GetJobs();

        /// <summary>Takes the jobs out of the queue (and out of the database); the job that runs can't be taken out.</summary>
        void CancelJobs(IList<IJob> jobs, bool cancelledByUser);

        /// <summary>Takes the finished jobs out of the queue.</summary>
        void RemoveFinishedJobs();

        /// <summary>The queue changed: jobs were added or taken out; the argument is the queue as it is now.</summary>
        event Action<IList<IJob>> JobsChanged;
    }

    /// <summary>What the job window shows on its button, and what the controller says can be done.</summary>
    public enum JobFormActionType
    {
        Close,
        Retry,
        Break,
        Cancel,
        /// <summary>No job waits: the window can be closed.</summary>
        AllTasksFinished = Close,
        /// <summary>Jobs wait and nothing runs: the work can be started again.</summary>
        StartWorkButtonEnable = Retry,
        /// <summary>The work runs: it can be broken off.</summary>
        StartWorkButtonDisableAndCanCouncelJob = Break,
        /// <summary>The work is being stopped.</summary>
        CanCancel = Cancel
    }

    /// <summary>A failure of a job as the user reads it.</summary>
    public interface IJobErrorPresentation
    {
        /// <summary>One line on what went wrong.</summary>
        string TitleMessage { get; }

        /// <summary>What went wrong and what can be done about it.</summary>
        string ErrorMessage { get; }

        /// <summary>The whole story in RTF: the job, the failure, the advice and, when given, what was decided.</summary>
        string GetRtfDetailedMessage(IJob job, string decisionText);
    }

    /// <summary>A failed job with the decision made on it.</summary>
    public interface IJobErrorWithDecision
    {
        IJob Job { get; }
        Exception Exception { get; }
        IJobErrorPresentation JobErrorPresentation { get; }
        string GetDecisionText();
        string GetToolTipText();
    }

    /// <summary>Runs the queue for the windows: starting, stopping, cancelling jobs and the events of the work.</summary>
    public interface IJobExecutionController
    {
        bool IsBusy();
        void StartWork();
        void CancelJobs(IList<IJob> jobs);
        void CancelWork();

        /// <summary>Whether the program may exit now (asking the user when jobs are left).</summary>
        bool DoExit();

        JobFormActionType GetActionType();
        bool HaveNotFinishedJobs { get; }

        event Action<WorkStartingEventArgs> WorkStarted;
        event Action<WorkCompletionEventArgs> WorkCompleted;
        event Action CancellationRequested;
        event Action<ProgressChangedEventArgs> ProgressChanged;
        event Action<IJob, object> JobCompleted;
        event Action<IJob, Exception> JobFailed;
        event Action<IJobErrorWithDecision> JobFailedAndUserMadeDecision;
        event Action<IList<IJob>> JobsChanged;
    }
}
