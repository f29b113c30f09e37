// TelnoVik.LIT.KELite.Core.Tasks: a job of the program's queue as the windows see it, what is decided when one fails,
// and how the queue is added to.
using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Tasks.RequestLog;

namespace TelnoVik.LIT.KELite.Core.Tasks
{
    /// <summary>A job of the queue: sending a docflow, receiving one, asking for the list of an account's docflows.</summary>
    public interface IJob
    {
        JobState State { get; }

        /// <summary>What the job does, for the tooltip of its row.</summary>
        string Hint { get; }

        /// <summary>Whether the job was queued by the program itself (a schedule, the start) rather than by the user.</summary>
        bool IsAutomatic { get; }

        /// <summary>The job's name in the list of jobs.</summary>
        string Text();

        /// <summary>Whether running the job again can do its work (the retry of a failed job).</summary>
        bool CanExecute();

        /// <summary>Whether the queue may go on without the job.</summary>
        bool CanSkip();

        /// <summary>Whether the user may take the job out of the queue.</summary>
        bool CanCancel();

        /// <summary>Done with: executed, skipped, or failed and given up.</summary>
        bool IsFinished();

        IJobContinuationCapability GetJobContinuationCapability();
    }

    /// <summary>Whether a failed job is worth running again as it is (a network failure) or needs the user first.</summary>
    public interface IJobContinuationCapability
    {
        bool CanRepeatExecution(IJob job);
    }

    /// <summary>A job that asks the service for one package (transaction) of a docflow.</summary>
    public interface IRequestPackageJob : IJob
    {
        Guid DCId { get; }
        PackageInfo PackageInfo { get; }
    }

    /// <summary>What is done with a job that failed.</summary>
    public enum JobProcessDecision
    {
        /// <summary>Nothing chosen: the work stops and the job waits for the user.</summary>
        Undefined,
        TryAgain,
        Skip,
        Cancel
    }

    /// <summary>Decides what to do with a failed job; the background worker asks it for each failure.</summary>
    public interface IJobDecisionMaker
    {
        JobProcessDecision MakeDecision(IJob failedJob, Exception error);
    }

    /// <summary>
    /// A decision maker: a job that allows no choice (it can neither run again, nor be skipped, nor be cancelled) is
    /// left to the user without asking; the other decisions are the implementation's.
    /// </summary>
    public abstract class JobDecisionMakerBase : IJobDecisionMaker
    {
        public JobProcessDecision MakeDecision(IJob failedJob, Exception error)
        {
            if (failedJob == null) throw new ArgumentNullException(nameof(failedJob));
            if (error == null) throw new ArgumentNullException(nameof(error));
            if (!failedJob.CanExecute() && !failedJob.CanSkip() && !failedJob.CanCancel())
                return JobProcessDecision.Undefined;
            return MakeDecisionImpl(failedJob, error);
        }

        protected abstract JobProcessDecision MakeDecisionImpl(IJob failedJob, Exception error);
    }

    /// <summary>Adds jobs to the queue.</summary>
    public interface IJobQueueEditor
    {
        /// <summary>Queues the jobs after those there are; a job already queued is not queued twice.</summary>
        void AddJobs(IEnumerable<IJob> jobs);
    }

    /// <summary>Which job of how many runs now.</summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        public ProgressChangedEventArgs(IJob activeJob, int activeJobIndex, int totalJobsCount)
        {
            ActiveJob = activeJob;
            ActiveJobIndex = activeJobIndex;
            TotalJobsCount = totalJobsCount;
        }

        /// <summary>The job that runs; null when none does.</summary>
        public IJob ActiveJob { get; }

        /// <summary>Its place in the queue from 0; -1 when none runs.</summary>
        public int ActiveJobIndex { get; }

        public int TotalJobsCount { get; }
    }
}
